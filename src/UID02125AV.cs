/*
 * Builds and renders a web screen for one record type: three editable text fields (code, name,
 * sign code), extra fields defined per screen, permission-gated security and audit captions, a
 * search option list with lookup text, and a paged grid, all attached to one Window that writes
 * the HTML. OnInit must run first, because it reads the request status, creates the StreamContext
 * in Trans that every helper shares, and builds the form, lookup and grid. After that, setValue
 * copies control text into the entity and getValue copies entity values back onto the controls and
 * panels. Render then assembles the toolbar buttons, applies any lookup filter to the grid,
 * processes it and renders the window.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using Ixlelin.Framework;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Workflow;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Dot.StreamObject;
//------------------------//
//---------Screen---------//
//------------------------//
namespace Ixlelin.UserPanel
{
	public class UID02125AV
	{
		/// <summary>
		/// Used as the source tag for the ZZTrace calls in this class.
		/// </summary>
		const string ZFILE_NAME = "UID02125AV";
		/// <summary>
		/// Passed to the grid panel as its ZZMUKI_EDITION in OnInit.
		/// </summary>
		const string IXLELIN_EDITION = "MIN";
		XForm oXForm;
		/// <summary>
		/// Null until OnInit creates it from DbName; the same instance is then handed to the
		/// converter, permissions, dbTab, window, lookup, toolbars and grid.
		/// </summary>
		StreamContext Trans;

		/// <summary>
		/// This starting instance is replaced in OnInit by the panels dbTab builds, and the
		/// ZZPanels setter can replace it again.
		/// </summary>
		WebPanels objWebPanels = new WebPanels();
		XEventArgs objXEventArgs = new XEventArgs();
		ZZDocsPermission _DocsPermission = new ZZDocsPermission();
		
		/// <summary>
		/// Request status store: OnInit loads it, reads view and event keys from it and writes the
		/// screen and query codes into it; setValue checks its IsPostBack entry; Render writes the
		/// view codes back and hands it to the window.
		/// </summary>
		XStatus _STATUS_DATA = new XStatus();
		WebLookup _WebLookup = new WebLookup();
		WebOption _WebOption = new WebOption();
		Window oWindow = new Window();
		WebBTNS objWebBTNS = new WebBTNS();
		WebCellsPanel _WebCellsPanel = new WebCellsPanel();
		
		/// <summary>
		/// Read-only captions filled by getValue; OnInit attaches them to the form through
		/// AuthObject only when the logon passes the SECURITY_CODE access check.
		/// </summary>
		WebCaption objZUTRNTPM_USECURITY_CODE1 = new WebCaption();
		WebCaption objZUTRNTPM_USECURITY_CODE2 = new WebCaption();
		WebCaption objZUTRNTPM_USECURITY_CODE3 = new WebCaption();
		WebCaption objZUTRNTPM_USECURITY_CODE4 = new WebCaption();
		WebCaption objZUTRNTPM_USECURITY_CODE5 = new WebCaption();
		WebCaption objZUTRNTPM_USECURITY_CODE6 = new WebCaption();
		WebCaption objZUTRNTPM_UZADD_DATE = new WebCaption();
		WebCaption objZUTRNTPM_UZADD_USER = new WebCaption();
		WebCaption objZUTRNTPM_UZCHG_DATE = new WebCaption();
		WebCaption objZUTRNTPM_UZCHG_USER = new WebCaption();
		WebCaption objZUTRNTPM_USECURITY_RIGHT = new WebCaption();
		WebCaption objZUTRNTPM_USTAGE_CODE = new WebCaption();
		WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
		WebCaption objZUTRNTPM_XUID_CODE = new WebCaption();
		List<AComponent> _ZZCDFComponents = new List<AComponent>();
		/// <summary>
		/// Public so callers can add entries; Render passes this list to the window.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();
		
		string _ATVT_CODE = "";
		/// <summary>
		/// Keys captions, dbTab, options, depends, permissions and the form; OnInit sets it again
		/// to the same value.
		/// </summary>
		string UID_CODE = "UID02125A";
		string _DbName = "";
		/// <summary>
		/// Only exposed through DATA_STATUS_CODE; the toolbars in Render read the entity's
		/// DATA_STATUS_CODE instead.
		/// </summary>
		string _DATA_STATUS_CODE = "NONE";
		
		string _LOGON_LANG = "";
		string _ZZLiveBlock = "";
		string _ZZEventOpts = "";
		string _ZZVIEW_STATUS_CODE = "";
		string _ZZVIEW_STAGEU_CODE = "";
		string _ZZEventStatus = "";
		string _ZZEventStage = "";
		string _ZZEventArgs = "";
		string _ZZLOGON_ID = "";

		XConvert _Convert = new XConvert();
		ZZCaptions _Captions = new ZZCaptions();
		
		/// <summary>
		/// Holds the record values; setValue fills it, getValue and Render read it, and the Entity
		/// setter can swap it.
		/// </summary>
		UID02125AE _UID02125AEntity = new UID02125AE();
		
		/// <summary>
		/// The three editable fields; OnInit sets their names, lengths, captions and order before
		/// adding them to the form.
		/// </summary>
		WebTextBox objZUTRNTPM_TRANS_TP_CODE = new WebTextBox();
		WebTextBox objZUTRNTPM_TRANS_TP_NAME01 = new WebTextBox();
		WebTextBox objZUTRNTPM_SIGN_CODE = new WebTextBox();

		//------------------//
		//------CLASS-------//
		//------------------//


		public void setValue()
		{
			// Each box's text passes through _Convert.ToString before being stored, so call this
			// only after OnInit has given the converter its Trans and live block.
			_UID02125AEntity.TRANS_TP_CODE = _Convert.ToString(objZUTRNTPM_TRANS_TP_CODE.Text);
			// On a first request, where the IsPostBack status is empty, a non-empty
			// lnk_ZUTRNTPM_TRANS_TP_CODE request value replaces whatever the code box held; on a
			// postback the box's text is kept.
			if(_STATUS_DATA["IsPostBack"] == ""){
				if(ZZGeneral.XRequest("lnk_ZUTRNTPM_TRANS_TP_CODE") != ""){
					_UID02125AEntity.TRANS_TP_CODE = ZZGeneral.XRequest("lnk_ZUTRNTPM_TRANS_TP_CODE");
				}
			}
			_UID02125AEntity.TRANS_TP_NAME01 = _Convert.ToString(objZUTRNTPM_TRANS_TP_NAME01.Text);
			_UID02125AEntity.SIGN_CODE = _Convert.ToString(objZUTRNTPM_SIGN_CODE.Text);
		}
		public void getValue()
		{
			// The code is written into the UID02125A panel under XTRANS_TP_CODE as well as into
			// its text box.
			objWebPanels["UID02125A"
			,"XTRANS_TP_CODE"] = _Convert.ToString(_UID02125AEntity.TRANS_TP_CODE);
			objZUTRNTPM_TRANS_TP_CODE.Text = _Convert.ToString(_UID02125AEntity.TRANS_TP_CODE);
			objZUTRNTPM_TRANS_TP_NAME01.Text = _Convert.ToString(_UID02125AEntity.TRANS_TP_NAME01);
			objZUTRNTPM_SIGN_CODE.Text = _Convert.ToString(_UID02125AEntity.SIGN_CODE);
			// These captions are filled whether or not OnInit attached them to the form.
			objZUTRNTPM_USECURITY_CODE1.Text = _UID02125AEntity.USECURITY_CODE1;
			objZUTRNTPM_USECURITY_CODE2.Text = _UID02125AEntity.USECURITY_CODE2;
			objZUTRNTPM_USECURITY_CODE3.Text = _UID02125AEntity.USECURITY_CODE3;
			objZUTRNTPM_USECURITY_CODE4.Text = _UID02125AEntity.USECURITY_CODE4;
			objZUTRNTPM_USECURITY_CODE5.Text = _UID02125AEntity.USECURITY_CODE5;
			objZUTRNTPM_USECURITY_CODE6.Text = _UID02125AEntity.USECURITY_CODE6;
			objZUTRNTPM_USECURITY_RIGHT.Text = _UID02125AEntity.USECURITY_RIGHT.ToString();
			objZUTRNTPM_UZADD_DATE.Text = _UID02125AEntity.UZADD_DATE;
			objZUTRNTPM_UZADD_USER.Text = _UID02125AEntity.UZADD_USER;
			objZUTRNTPM_UZCHG_DATE.Text = _UID02125AEntity.UZCHG_DATE;
			objZUTRNTPM_UZCHG_USER.Text = _UID02125AEntity.UZCHG_USER;
		}
		
		/// <summary>
		/// The order of steps matters: status before reading its keys, DbName before Trans, Trans
		/// before every helper that takes it, captions loaded before any Caption call, and the
		/// window's own OnInit last, after all panels, lookup, form and grid are added.
		/// </summary>
		public void OnInit(HttpContext objHttpContext)
		{
			UID_CODE = "UID02125A";
			DbName = ZZGeneral.DbName();
			
			// Must run before any _STATUS_DATA key is read below.
			_STATUS_DATA.OnInit(objHttpContext);
			
			// Records this screen's code and query code in the status store so components sharing
			// it can see them.
			_STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
			_STATUS_DATA["ZZUSQL_CODE"] = "QID02125A";

			ZZEventOpts = _STATUS_DATA["ZZEventOpts"];
			ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
			LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
			ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
			ZZEventStage = _STATUS_DATA["ZZEventStage"];
			ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
			ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
			ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];
			// Created only after DbName is set, since the context is built from it.
			Trans = new StreamContext(DbName);
			ZZTrace.Debug(ZFILE_NAME , "...123456...---" + ZZLiveBlock);
			XLiveManagement oLiveManagement = XLiveManagement.getInstance();

			oLiveManagement.DbName = DbName;
			
			// The live block key read from status selects this session's values; LOGON_ID is used
			// for the access check that gates the security captions.
			ZZLOGON_ID = oLiveManagement[ZZLiveBlock].getValue("LOGON_ID");

			// A language carried in the status wins; only an empty one falls back to the live
			// block's LOGON_LANG.
			if(LOGON_LANG == ""){
				LOGON_LANG = oLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
			}							

			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;
			_Captions = new ZZCaptions();
			_Captions.DbName = DbName;
			_DocsPermission.Trans = Trans;
			// dbTab builds the panels for this screen, and they replace objWebPanels before being
			// added to the window.
			dbTab objdbTab = new dbTab();
			objdbTab.UID_CODE = UID_CODE;
			objdbTab.Trans = Trans;
			objdbTab.Create();
			objWebPanels = objdbTab.Panels;
			oWindow.AddPanels(objWebPanels);
			oWindow.Trans = Trans;
			oWindow.ZZLiveBlock = ZZLiveBlock;
			oWindow.LOGON_LANG = LOGON_LANG;
			ZZSetting objZZSetting = new ZZSetting();
			
			objZZSetting.Trans = Trans;
			// Must load before the Caption calls below, which supply every label on this screen.
			_Captions.LoadCaption();
			_WebOption.Name = "Txt_Quick_Field";
			_WebOption.STATUS_CODE = "VIEW";
			_WebOption.VIEW_STATUS_CODE = "VIEW";
			
			// The setting defaults to YES; when true the any-column option is added first, and
			// STATUS_CODE and VIEW_STAGEU_CODE are set to HIDDEN, overriding the VIEW status set
			// above.
			bool _ZZLOOKUP_ANY_COLUMN = objZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN" , "YES");
			if(_ZZLOOKUP_ANY_COLUMN){
				_WebOption.Add("ZZLOOKUP_ANY_COLUMN" , _Captions.Caption(UID_CODE , "lbl_ZZLOOKUP_ANY_COLUMN"));
				_WebOption.STATUS_CODE = "HIDDEN";
				_WebOption.VIEW_STAGEU_CODE = "HIDDEN";
			}
			// The option keys are table.column names; Render passes the chosen key to the grid as
			// the column to filter on.
			_WebOption.Add("ZUTRNTPM.TRANS_TP_CODE" , _Captions.Caption(UID_CODE , "lbl_TRANS_TP_CODE"));
			_WebOption.Add("ZUTRNTPM.TRANS_TP_NAME01" , _Captions.Caption(UID_CODE , "lbl_TRANS_TP_NAME01"));
			_WebOption.Add("ZUTRNTPM.SIGN_CODE" , _Captions.Caption(UID_CODE , "lbl_SIGN_CODE"));
			_WebLookup.UGET_CODE = "QDD02125A";

			_WebLookup.Trans = Trans;
			_WebLookup.DbName = DbName;
			
			_WebLookup.XWebOption = _WebOption;
			oWindow.AddLookUp(_WebLookup);
			XOption objXOption = new XOption();
			objXOption.UID_CODE = UID_CODE;
			objXOption.Trans = Trans;
			XDepend objXDepend = new XDepend();
			objXDepend.UID_CODE = UID_CODE;
			objXDepend.Trans = Trans;
			ZZCDF objZZCDF = new ZZCDF();
			objZZCDF.UID_CODE = UID_CODE;
			objZZCDF.Trans = Trans;
			oXForm = new XForm();
			oXForm.UID_CODE = UID_CODE;
			oXForm.DbName = DbName;
			// Index fixes field order: code 102000, name 104000, sign code 9999999, so the hidden
			// directory box at 102002 sits between code and name and the extra fields place by
			// their ORDINAL.
			objZUTRNTPM_TRANS_TP_CODE.Name = "Txt_ZUTRNTPM_TRANS_TP_CODE";
			objZUTRNTPM_TRANS_TP_CODE.OnBlurEvents = "";
			objZUTRNTPM_TRANS_TP_CODE.Length = 8;
			objZUTRNTPM_TRANS_TP_CODE.Height = 0;
			objZUTRNTPM_TRANS_TP_CODE.Decimal_Point = 0;
			objZUTRNTPM_TRANS_TP_CODE.STATUS_CODE = "";
			objZUTRNTPM_TRANS_TP_CODE.Compulsory = true;
			objZUTRNTPM_TRANS_TP_CODE.Caption = _Captions.Caption(UID_CODE , "lbl_TRANS_TP_CODE") ;
			objZUTRNTPM_TRANS_TP_CODE.COLSPAN = 1;
			objZUTRNTPM_TRANS_TP_CODE.ROWSPAN = 1;
			objZUTRNTPM_TRANS_TP_CODE.Index = 102000;
			objZUTRNTPM_TRANS_TP_CODE.NEW_LINE = true;
			objZUTRNTPM_TRANS_TP_CODE.NEW_CELL = true;
			objZUTRNTPM_TRANS_TP_CODE.LINE_REVEAL = false;
			oXForm.AddObject(objZUTRNTPM_TRANS_TP_CODE);
			objZUTRNTPM_TRANS_TP_NAME01.Name = "Txt_ZUTRNTPM_TRANS_TP_NAME01";
			objZUTRNTPM_TRANS_TP_NAME01.OnBlurEvents = "";
			objZUTRNTPM_TRANS_TP_NAME01.Length = 40;
			objZUTRNTPM_TRANS_TP_NAME01.Height = 0;
			objZUTRNTPM_TRANS_TP_NAME01.Decimal_Point = 0;
			// Only the name box gets a non-empty STATUS_CODE; code and name are compulsory, sign
			// code is not.
			objZUTRNTPM_TRANS_TP_NAME01.STATUS_CODE = "ADDNEW,UPDATE";
			objZUTRNTPM_TRANS_TP_NAME01.Compulsory = true;
			objZUTRNTPM_TRANS_TP_NAME01.Caption = _Captions.Caption(UID_CODE , "lbl_TRANS_TP_NAME01") ;
			objZUTRNTPM_TRANS_TP_NAME01.COLSPAN = 1;
			objZUTRNTPM_TRANS_TP_NAME01.ROWSPAN = 1;
			objZUTRNTPM_TRANS_TP_NAME01.Index = 104000;
			objZUTRNTPM_TRANS_TP_NAME01.NEW_LINE = true;
			objZUTRNTPM_TRANS_TP_NAME01.NEW_CELL = true;
			objZUTRNTPM_TRANS_TP_NAME01.LINE_REVEAL = false;
			oXForm.AddObject(objZUTRNTPM_TRANS_TP_NAME01);
			objZUTRNTPM_SIGN_CODE.Name = "Txt_ZUTRNTPM_SIGN_CODE";
			objZUTRNTPM_SIGN_CODE.OnBlurEvents = "";
			objZUTRNTPM_SIGN_CODE.Length = 8;
			objZUTRNTPM_SIGN_CODE.Height = 0;
			objZUTRNTPM_SIGN_CODE.Decimal_Point = 0;
			objZUTRNTPM_SIGN_CODE.STATUS_CODE = "";
			objZUTRNTPM_SIGN_CODE.Compulsory = false;
			objZUTRNTPM_SIGN_CODE.Caption = _Captions.Caption(UID_CODE , "lbl_SIGN_CODE") ;
			objZUTRNTPM_SIGN_CODE.COLSPAN = 1;
			objZUTRNTPM_SIGN_CODE.ROWSPAN = 1;
			objZUTRNTPM_SIGN_CODE.Index = 9999999;
			objZUTRNTPM_SIGN_CODE.NEW_LINE = true;
			objZUTRNTPM_SIGN_CODE.NEW_CELL = true;
			objZUTRNTPM_SIGN_CODE.LINE_REVEAL = false;
			oXForm.AddObject(objZUTRNTPM_SIGN_CODE);
			// Process must run before ZZCDFS is read; each entry becomes one extra control.
			objZZCDF.Process();
			AComponent oAcomponent;
			foreach(VContexts oZZCDF in objZZCDF.ZZCDFS){
				// CDF_TP_CODE D gives a date box, L a check box, N a float box, and any other
				// value, including empty, a plain text box.
				if(oZZCDF.getValue("CDF_TP_CODE") == "D"){
					oAcomponent = new WebDateBox();
				}else if(oZZCDF.getValue("CDF_TP_CODE") == "L"){
					oAcomponent = new WebCheckBox();
				}else if(oZZCDF.getValue("CDF_TP_CODE") == "N"){
					oAcomponent = new WebFloatBox();
				}else{
					oAcomponent = new WebTextBox();
				}
				// For example a CDF_CODE of X1 gives the control name Txt_CDF_X1.
				oAcomponent.Name = "Txt_CDF_" + oZZCDF.getValue("CDF_CODE");
				oAcomponent.Length = oZZCDF.getInteger("CDF_LENGTH");
				oAcomponent.Height = 1;
				oAcomponent.Decimal_Point = oZZCDF.getInteger("DECIMAL_POINT");
				oAcomponent.STATUS_CODE = oZZCDF.getValue("STATUS_CODE");
				// Compulsory is the inverse of the column's nullability: a nullable column gives
				// an optional field.
				oAcomponent.Compulsory = !oZZCDF.getBoolean("COLUMN_NULLABLE");
				// A label id is looked up through the screen's captions; with no label id the
				// stored CDF_NAME01 text is used as is.
				if(oZZCDF.getValue("LABEL_ID") != ""){
					oAcomponent.Caption = _Captions.Caption(UID_CODE , oZZCDF.getValue("LABEL_ID"));
				}else{
					oAcomponent.Caption = oZZCDF.getValue("CDF_NAME01");
				}
				oAcomponent.COLSPAN = 1;
				oAcomponent.ROWSPAN = 1;
				oAcomponent.Index = oZZCDF.getInteger("ORDINAL");
				oAcomponent.NEW_LINE = true;
				oAcomponent.NEW_CELL = true;
				oAcomponent.LINE_REVEAL = false;
				// Each extra control is kept in _ZZCDFComponents as well as being added to the form.
				_ZZCDFComponents.Add(oAcomponent);
				oXForm.AddObject(oAcomponent);
			}
			// Only a logon passing the SECURITY_CODE check gets these captions attached to the
			// form; without it they are still filled by getValue but never added.
			if(_DocsPermission.AccessRight(UID_CODE , ZZLOGON_ID , "SECURITY_CODE")){
				// NEW_LINE is set true on the first caption of each pair and left unset, or false
				// for the stage code, on the second.
				objZUTRNTPM_USECURITY_CODE1.NEW_LINE = true;
				objZUTRNTPM_USECURITY_CODE1.Name = "Txt_ZUTRNTPM_USECURITY_CODE1";
				objZUTRNTPM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_CODE1") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_CODE1);
				objZUTRNTPM_USECURITY_CODE2.Name = "Txt_ZUTRNTPM_USECURITY_CODE2";
				objZUTRNTPM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_CODE2") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_CODE2);
				objZUTRNTPM_USECURITY_CODE3.NEW_LINE = true;
				objZUTRNTPM_USECURITY_CODE3.Name = "Txt_ZUTRNTPM_USECURITY_CODE3";
				objZUTRNTPM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_CODE3") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_CODE3);
				objZUTRNTPM_USECURITY_CODE4.Name = "Txt_ZUTRNTPM_USECURITY_CODE4";
				objZUTRNTPM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_CODE4") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_CODE4);
				objZUTRNTPM_USECURITY_CODE5.NEW_LINE = true;
				objZUTRNTPM_USECURITY_CODE5.Name = "Txt_ZUTRNTPM_USECURITY_CODE5";
				objZUTRNTPM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_CODE5") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_CODE5);
				objZUTRNTPM_USECURITY_CODE6.Name = "Txt_ZUTRNTPM_USECURITY_CODE6";
				objZUTRNTPM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_CODE6") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_CODE6);
				objZUTRNTPM_USECURITY_RIGHT.NEW_LINE = true;
				objZUTRNTPM_USECURITY_RIGHT.Name = "Txt_ZUTRNTPM_USECURITY_RIGHT";
				objZUTRNTPM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE , "lbl_USECURITY_RIGHT") ;
				oXForm.AuthObject(objZUTRNTPM_USECURITY_RIGHT);
				objZUTRNTPM_USTAGE_CODE.NEW_LINE = false;
				objZUTRNTPM_USTAGE_CODE.Name = "Txt_ZUTRNTPM_USTAGE_CODE";
				objZUTRNTPM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE , "lbl_USTAGE_CODE") ;
				oXForm.AuthObject(objZUTRNTPM_USTAGE_CODE);
				objZUTRNTPM_UZADD_DATE.NEW_LINE = true;
				objZUTRNTPM_UZADD_DATE.Name = "Txt_ZUTRNTPM_UZADD_DATE";
				objZUTRNTPM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE , "lbl_UZADD_DATE") ;
				oXForm.AuthObject(objZUTRNTPM_UZADD_DATE);
				objZUTRNTPM_UZADD_USER.Name = "Txt_ZUTRNTPM_UZADD_USER";
				objZUTRNTPM_UZADD_USER.Caption = _Captions.Caption(UID_CODE , "lbl_UZADD_USER") ;
				oXForm.AuthObject(objZUTRNTPM_UZADD_USER);
				objZUTRNTPM_UZCHG_DATE.NEW_LINE = true;
				objZUTRNTPM_UZCHG_DATE.Name = "Txt_ZUTRNTPM_UZCHG_DATE";
				objZUTRNTPM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE , "lbl_UZCHG_DATE") ;
				oXForm.AuthObject(objZUTRNTPM_UZCHG_DATE);
				objZUTRNTPM_UZCHG_USER.Name = "Txt_ZUTRNTPM_UZCHG_USER";
				objZUTRNTPM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE , "lbl_UZCHG_USER") ;
				oXForm.AuthObject(objZUTRNTPM_UZCHG_USER);
			}
			// Hidden field placed by Index 102002, right after the code field.
			objDATA_VFS_UXDIR_CODE.Name = "Txt_DATA_VFS_UXDIR_CODE";
			objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE , "lbl_UXDIR_CODE");
			objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
			objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
			objDATA_VFS_UXDIR_CODE.Index = 102002;
			objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";
			oXForm.AddObject(objDATA_VFS_UXDIR_CODE);
			// Attached outside the permission check, and its text is fixed to this screen's code.
			objZUTRNTPM_XUID_CODE.NEW_LINE = true;
			objZUTRNTPM_XUID_CODE.Name = "Txt_ZUTRNTPM_XUID_CODE";
			objZUTRNTPM_XUID_CODE.Caption = _Captions.Caption(UID_CODE , "lbl_XUID_CODE") ;
			objZUTRNTPM_XUID_CODE.Text = UID_CODE;
			oXForm.AuthObject(objZUTRNTPM_XUID_CODE);
			// Depends are processed, then handed to the form before the form joins the window.
			objXDepend.Process();
			oXForm.AddXDepend(objXDepend.Depends);
			oWindow.AddWebForm(oXForm);
			_WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;
			_WebCellsPanel.Name = "Wxf";
			_WebCellsPanel.UID_CODE = UID_CODE;
			_WebCellsPanel.USQL_CODE = "QID02125A";
			_WebCellsPanel.STATUS_CODE = "VIEW";
			_WebCellsPanel.IsRender = true;
			_WebCellsPanel.DbName = DbName;
			// The grid's OnInit runs after these settings but before WxfLook_Up is switched on.
			_WebCellsPanel.PageSize = 15;
			_WebCellsPanel.OnInit(objHttpContext);
			_WebCellsPanel.WxfLook_Up = true;
			
			// USQL_CODE was just set to a non-empty code, so the grid is added here; the check
			// only matters if that value becomes empty.
			if(_WebCellsPanel.USQL_CODE != ""){
				oWindow.AddWxfPanel(_WebCellsPanel);
			}
			
			oWindow.DbName = DbName;
			oWindow.OnInit(objHttpContext);
		}
		
		public void Render(HtmlTextWriter objTextWriter)
		{
			// Writes the grid's view status and the current stage into the UID02125A panel before
			// buttons are built.
			objWebPanels.setValue("UID02125A" , "view_status", _WebCellsPanel.VIEW_STATUS);
			objWebPanels["UID02125A" , "stage"] = ZZVIEW_STAGEU_CODE;
			
			// The toolbar's button set replaces objWebBTNS; function and print buttons are then
			// appended to it, in that order.
			dbToolbar objZZToolBar = new dbToolbar();
			objZZToolBar.BTNS_CODE = "UPDATE;";
			objZZToolBar.UID_CODE = UID_CODE;
			objZZToolBar.Trans = Trans;
			objZZToolBar.DATA_STATUS_CODE = _UID02125AEntity.DATA_STATUS_CODE;
			objZZToolBar.Process();
			objWebBTNS = objZZToolBar.XWebBTNS;

			ZZBTNS objFunsBTNS = new ZZBTNS();
			objFunsBTNS.BTNS_CODE = "UID02125A_FUNS;Basic_VFS";

			objFunsBTNS.UID_CODE = UID_CODE;
			objFunsBTNS.BTN_CLASS_CODE = "FUNS";

			objFunsBTNS.Trans = Trans;
			objFunsBTNS.DATA_STATUS_CODE = _UID02125AEntity.DATA_STATUS_CODE;
			objFunsBTNS.Process();
			// A set whose BTNS is null adds nothing.
			if(objFunsBTNS.BTNS != null){
				objWebBTNS.BTNS.AddRange(objFunsBTNS.BTNS);
			}

			ZZBTNS objPrintBTNS = new ZZBTNS();

			objPrintBTNS.BTNS_CODE = "ADVANCE;UID02125A";

			objPrintBTNS.UID_CODE = UID_CODE;
			objPrintBTNS.BTN_CLASS_CODE = "PRINT";
			objPrintBTNS.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;

			objPrintBTNS.Trans = Trans;
			objPrintBTNS.DATA_STATUS_CODE = _UID02125AEntity.DATA_STATUS_CODE;
			objPrintBTNS.Process();
			if(objPrintBTNS.BTNS != null){
				objWebBTNS.BTNS.AddRange(objPrintBTNS.BTNS);
			}
			oWindow.AddToolBar(objWebBTNS);
			// The stage caption shows the current view stage even though getValue does not set it.
			objZUTRNTPM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
			// Writes back the same status keys OnInit reads the view codes from, then passes them
			// to the window and the grid.
			_STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
			_STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;
			oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			
			_WebCellsPanel.Trans = Trans;
			_WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
			_WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
			_WebCellsPanel.ZZEventArgs = ZZEventArgs;
			// Points the grid at the current entity's PK_DATA.
			_WebCellsPanel.Pointer_Value = _UID02125AEntity.PK_DATA ;
			if(_WebCellsPanel.USQL_CODE != ""){
				// A filter is added only when both an option and lookup text are set; otherwise
				// the grid runs unfiltered.
				if(_WebOption.Text != "" && _WebLookup.Text != ""){
					// Built with a leading semicolon:
					// ;ZUTRNTPM.TRANS_TP_CODE;ZUTRNTPM.TRANS_TP_NAME01;ZUTRNTPM.SIGN_CODE.
					string cLookup_Columns = "";
					cLookup_Columns += ";ZUTRNTPM.TRANS_TP_CODE";
					cLookup_Columns += ";ZUTRNTPM.TRANS_TP_NAME01";
					cLookup_Columns += ";ZUTRNTPM.SIGN_CODE";
					
					ZZTrace.Error(ZFILE_NAME , "lookup_xxxxxx" + _WebOption.Text);
					// Option text containing a semicolon is sent as a column list for an
					// any-column search; exactly ZZLOOKUP_ANY_COLUMN expands to the three columns
					// built above; anything else, such as ZUTRNTPM.SIGN_CODE, filters that one
					// column with an empty first argument.
					if(_WebOption.Text.IndexOf(";") >= 0){
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN" , _WebOption.Text , _WebLookup.Text);
					}else if(_WebOption.Text == "ZZLOOKUP_ANY_COLUMN"){
						_WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN" , cLookup_Columns , _WebLookup.Text);
					}else{
						_WebCellsPanel.AddXWhereClause("" , _WebOption.Text , _WebLookup.Text);
					}
				}
			}
			// Runs after the where clause is added, so the filter applies to this pass.
			_WebCellsPanel.Process();
			// The window gets the status, exceptions and Trans just before rendering, so changes
			// to them made earlier in Render are included.
			oWindow.WindowsStatus = _STATUS_DATA;
			oWindow.UID_CODE = "UID02125A";
			oWindow.Template = "";
			oWindow.Trans = Trans;
			oWindow.Exceptions = Exceptions;
			oWindow.Render(objTextWriter);
		}

		/// <summary>
		/// Swapping the entity changes what setValue fills and what getValue and Render read.
		/// </summary>
		public UID02125AE Entity
		{
			get { return _UID02125AEntity;   }
			set { _UID02125AEntity = value;  }
		}
		
		/// <summary>
		/// The lookup text Render uses as the filter value.
		/// </summary>
		public string ZZLookup
		{
			get { return _WebLookup.Text;    }
			set { _WebLookup.Text = value;   }
		}
		/// <summary>
		/// The selected option key; Render uses it to pick the filter columns.
		/// </summary>
		public string ZZWebOption
		{
			get { return _WebOption.Text;    }
			set { _WebOption.Text = value;   }
		}
		/// <summary>
		/// Read-only access to the grid configured in OnInit.
		/// </summary>
		public WebCellsPanel ZZWxfPanel
		{
			get { return _WebCellsPanel; }
		}
		/// <summary>
		/// getValue and Render write into whichever panels object this field holds when they run.
		/// </summary>
		public WebPanels ZZPanels
		{
			get { return objWebPanels;  }
			set { objWebPanels = value; }
		}
		/// <summary>
		/// Set in OnInit from ZZGeneral.DbName and used to build Trans, the lookup, form and grid.
		/// </summary>
		public string DbName
		{  
			get {  return this._DbName;  }
			set {  this._DbName = value;    }
		}
		/// <summary>
		/// Set in OnInit from status and used to look up the session's live values and configure
		/// the converter and window.
		/// </summary>
		public string ZZLiveBlock
		{
			get { return _ZZLiveBlock;  }
			set { _ZZLiveBlock = value; }
		}
		/// <summary>
		/// Filled in OnInit from the live block; drives the security caption access check.
		/// </summary>
		public string ZZLOGON_ID
		{
			get { return _ZZLOGON_ID;  }
			set { _ZZLOGON_ID = value; }
		}
		public string ZZEventOpts
		{
			get { return _ZZEventOpts; }
			set { _ZZEventOpts = value;}
		}
		/// <summary>
		/// Read from status in OnInit and written back to it in Render.
		/// </summary>
		public string ZZVIEW_STATUS_CODE
		{
			get { return _ZZVIEW_STATUS_CODE; }
			set { _ZZVIEW_STATUS_CODE = value; }
		}
		public string ZZVIEW_STAGEU_CODE
		{
			get { return _ZZVIEW_STAGEU_CODE; }
			set { _ZZVIEW_STAGEU_CODE = value; }
		}
		public string ZZEventStatus
		{
			get { return _ZZEventStatus; }
			set { _ZZEventStatus = value;}
		}
		public string ZZEventStage
		{
			get { return _ZZEventStage; }
			set { _ZZEventStage = value;}
		}
		/// <summary>
		/// Read from status in OnInit and passed to the grid in Render.
		/// </summary>
		public string ZZEventArgs
		{
			get { return _ZZEventArgs; }
			set { _ZZEventArgs = value;}
		}
		/// <summary>
		/// Handed to the window in OnInit; may come from status or the live block.
		/// </summary>
		public string LOGON_LANG
		{
			get {  return this._LOGON_LANG;  }
			set {  this._LOGON_LANG = value; }
		}
		public string ATVT_CODE
		{
			get {  return this._ATVT_CODE;    }
			set {  this._ATVT_CODE = value;  }
		}
		public string DATA_STATUS_CODE
		{
			get {  return this._DATA_STATUS_CODE;    }
			set {  this._DATA_STATUS_CODE = value;  }
		}
	}
}
