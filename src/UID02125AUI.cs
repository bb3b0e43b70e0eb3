/*
 * Handles page events for one record keyed by TRANS_TP_CODE. Request and panel state are read from
 * the view object _UID02125AV, and the entity is passed to the model _UID02125AM for retrieve,
 * default, update, add, delete or user-defined work. The result and its exceptions are copied back
 * to the view. OnInit must run before Process, because it sets DbName and the event args. Process
 * opens the writable StreamContext that the handlers commit on success and that is rolled back on
 * a thrown exception; Render writes the view's HTML, and UID02125AE carries the record data plus
 * status, security and audit fields.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Web.UI;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Framework;
using Dot.StreamObject;

namespace Ixlelin.UserPanel
{
  #region MUKIACTION
  public class UID02125AUI : BaseAction
  {
    /// <summary>
    /// Prepares the entity according to the defined code, asks the model to retrieve, and accepts
    /// the result into the view only when its DATA_STATUS_CODE is "Verified". Codes other than
    /// LOOKUP, PICKUP and ACTIVETAB, such as "NEXT" from OnDelete, pass the current entity through
    /// unchanged.
    /// </summary>
    public override void OnRetrieve(string cDefined_Code)
    {
      _XEventArgs.UDEF_CODE = cDefined_Code;
      UID02125AE o = _UID02125AV.Entity;
      if (cDefined_Code == "LOOKUP")
      {
        if (_UID02125AV.ZZWebOption != "")
        {
          // A named column searches the lookup text in that column only, and both values are saved
          // in panel state under "UID02125A" so ACTIVETAB can restore them later.
          if (_UID02125AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
          {
            _XEventArgs.Data["LOOKUP_DATA"] = _UID02125AV.ZZLookup;
            _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02125AV.ZZWebOption;
            _UID02125AV.ZZPanels["UID02125A", "lookup"] = _UID02125AV.ZZLookup;
            _UID02125AV.ZZPanels["UID02125A", "column"] = _UID02125AV.ZZWebOption;
          }
          else
          {
            // Builds the any-column list with a leading separator, giving
            // ";ZUTRNTPM.TRANS_TP_CODE;ZUTRNTPM.TRANS_TP_NAME01;ZUTRNTPM.SIGN_CODE"; columns added
            // here must also be mapped on UID02125AE.
            String cLookup_Columns = "";
            cLookup_Columns += ";" + "ZUTRNTPM.TRANS_TP_CODE";
            cLookup_Columns += ";" + "ZUTRNTPM.TRANS_TP_NAME01";
            cLookup_Columns += ";" + "ZUTRNTPM.SIGN_CODE";
            _XEventArgs.Data["LOOKUP_DATA"] = _UID02125AV.ZZLookup;
            _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = cLookup_Columns;
            _UID02125AV.ZZPanels["UID02125A", "lookup"] = _UID02125AV.ZZLookup;
            // Panel state stores the marker rather than the built list, so a restored ZZWebOption
            // takes this branch again and rebuilds the list on the next lookup.
            _UID02125AV.ZZPanels["UID02125A", "column"] = "ZZLOOKUP_ANY_COLUMN";
          }
        }
        else
        {
          // With no option chosen the search falls back to TRANS_TP_CODE, while panel state keeps
          // the empty option so the restored view also falls back.
          _XEventArgs.Data["LOOKUP_DATA"] = _UID02125AV.ZZLookup;
          _XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "TRANS_TP_CODE";
          _UID02125AV.ZZPanels["UID02125A", "lookup"] = _UID02125AV.ZZLookup;
          _UID02125AV.ZZPanels["UID02125A", "column"] = _UID02125AV.ZZWebOption;
        }
      }
      else if (cDefined_Code == "PICKUP")
      {
        // ZZEventOpts holds '|'-separated name=value pairs with Base64 decoding turned on; only
        // the TRANS_TP_CODE pair is used as the key to fetch. PK_DATA below produces a Base64
        // string in the same TRANS_TP_CODE=value form.
        Spliter o_Spliter = new Spliter(_UID02125AV.ZZEventOpts);
        o_Spliter.Separator = '|';
        o_Spliter.Separatorb = '=';
        o_Spliter.DecodeBase64 = true;
        o_Spliter.Split();
        o.TRANS_TP_CODE = o_Spliter["TRANS_TP_CODE"];
      }
      else if (cDefined_Code == "ACTIVETAB")
      {
        // Switching back to this tab restores lookup text, column, stage, view status and the
        // saved key from panel state, so the retrieve below reloads the record shown before.
        _UID02125AV.ZZLookup = _UID02125AV.ZZPanels["UID02125A", "lookup"];
        _UID02125AV.ZZWebOption = _UID02125AV.ZZPanels["UID02125A", "column"];
        _UID02125AV.ZZEventStage = _UID02125AV.ZZPanels["UID02125A", "stage"];
        _UID02125AV.ZZWxfPanel.VIEW_STATUS = _UID02125AV.ZZPanels.getVContexts("UID02125A", "view_status");
        o.TRANS_TP_CODE = _UID02125AV.ZZPanels["UID02125A", "XTRANS_TP_CODE"];
      }
      ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE1 ");
      // The model receives UDEF_CODE through _XEventArgs, so it can tell lookup, pickup, tab and
      // navigation requests apart.
      UID02125AE o_Returns = _UID02125AM.Retrieves(_XEventArgs, o);
      ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + o_Returns.DATA_STATUS_CODE);
      foreach (LogisticException o_LogisticException in o_Returns.Exceptions) { ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + o_LogisticException.Name + " - " + o_LogisticException.Logistic + " - " + o_LogisticException.Refx); }
      ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + o_Returns.Exceptions.Count);
      ZZTrace.Debug(ZFILE_NAME, o_Returns.TRANS_TP_CODE);
      // In either mode a result that is not "Verified" (for example the entity default "Unproven")
      // leaves the previous entity and view codes in place.
      if (cDefined_Code == "LOOKUP")
      {
        if (o_Returns.DATA_STATUS_CODE == "Verified")
        {
          _UID02125AV.Entity = o_Returns;
          _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
          _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
        }
      }
      else
      {
        if (o_Returns.DATA_STATUS_CODE == "Verified")
        {
          _UID02125AV.Entity = o_Returns;
          _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
          _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
        }
      }
      // Exceptions are copied even when the result was rejected, so the view can still show why
      // nothing was loaded.
      _UID02125AV.Exceptions = o_Returns.Exceptions;
    }
    public override void OnDefault()
    {
      // Like update, add and delete, the transaction is committed and the result accepted only
      // when the model reported no exceptions; otherwise nothing is committed here and the view
      // keeps its entity.
      UID02125AE o_Returns = _UID02125AM.Default(_UID02125AV.Entity);
      if (o_Returns.Exceptions.Count == 0)
      {
        Trans.Commit();
        _UID02125AV.Entity = o_Returns;
        _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
        _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
      }
      _UID02125AV.Exceptions = o_Returns.Exceptions;
    }
    public override void OnUpdate()
    {
      UID02125AE o_Returns = _UID02125AM.Update(_UID02125AV.Entity);
      ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + o_Returns.DATA_STATUS_CODE);
      foreach (LogisticException o_LogisticException in o_Returns.Exceptions) { ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + o_LogisticException.Name + " - " + o_LogisticException.Logistic + " - " + o_LogisticException.Refx); }
      ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + o_Returns.Exceptions.Count);
      if (o_Returns.Exceptions.Count == 0)
      {
        Trans.Commit();
        _UID02125AV.Entity = o_Returns;
        _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
        _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
      }
      _UID02125AV.Exceptions = o_Returns.Exceptions;
    }
    public override void OnAddNew()
    {
      UID02125AE o_Returns = _UID02125AM.AddNew(_UID02125AV.Entity);
      ZZTrace.Debug(ZFILE_NAME, "...123456...DATA_STATUS_CODE2 " + o_Returns.DATA_STATUS_CODE);
      foreach (LogisticException o_LogisticException in o_Returns.Exceptions) { ZZTrace.Debug(ZFILE_NAME, "...123456...Exceptions " + o_LogisticException.Name + " - " + o_LogisticException.Logistic + " - " + o_LogisticException.Refx); }
      ZZTrace.Debug(ZFILE_NAME, "...123456...Count " + o_Returns.Exceptions.Count);
      if (o_Returns.Exceptions.Count == 0)
      {
        Trans.Commit();
        _UID02125AV.Entity = o_Returns;
        _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
        _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
      }
      _UID02125AV.Exceptions = o_Returns.Exceptions;
    }
    public override void OnDelete()
    {
      // After a successful delete the deleted record is replaced by a "NEXT" retrieve, which runs
      // inside the same transaction after the commit.
      UID02125AE o_Returns = _UID02125AM.Delete(_UID02125AV.Entity);
      if (o_Returns.Exceptions.Count == 0)
      {
        Trans.Commit();
        OnRetrieve("NEXT");
        _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
        _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
      }
      // This replaces whatever exceptions OnRetrieve stored with the delete's own list, which is
      // empty on success.
      _UID02125AV.Exceptions = o_Returns.Exceptions;
    }
    /// <summary>
    /// Passes the action, defined code, current view status and the sender name to the model.
    /// Unlike the other handlers it does not call Trans.Commit.
    /// </summary>
    public override void OnUserDef(String cAction_Code, String cDefined_Code)
    {
      _XEventArgs.UDEF_CODE = cDefined_Code;
      _XEventArgs.Events = cAction_Code;
      _XEventArgs.STATUS_CODE = _UID02125AV.ZZVIEW_STATUS_CODE;
      _XEventArgs.Sender = "UID02125A";
      UID02125AE o_Returns = _UID02125AM.UserDefine(_XEventArgs, _UID02125AV.Entity);
      if (o_Returns.Exceptions.Count == 0)
      {
          _UID02125AV.Entity = o_Returns;
          _UID02125AV.ZZVIEW_STATUS_CODE = _UID02125AV.ZZEventStatus;
          _UID02125AV.ZZVIEW_STAGEU_CODE = _UID02125AV.ZZEventStage;
        ZZTrace.Debug(ZFILE_NAME, cAction_Code + "," + cDefined_Code);
      }
      _UID02125AV.Exceptions = o_Returns.Exceptions;
    }
    public override void Process()
    {
      try
      {
        // A new context is opened for each request and handed to the model before Initialize, so
        // the model and the handlers work in one transaction.
        this.Trans = new StreamContext(DbName);
        this.Trans.Writeable = true;
        _UID02125AM.Trans = this.Trans;
        _UID02125AM.ZZLiveBlock = _UID02125AV.ZZLiveBlock;
        _UID02125AM.Initialize();
        base.Process();
        ZZTrace.Debug(ZFILE_NAME, "Process");
      }
      catch (LogisticException oe)
      {
        _UID02125AV.Exceptions.Add(oe);
        ZZTrace.Error(ZFILE_NAME, oe);
        try
        {
          this.Trans.RollBack();
        }
        catch (Exception ie)
        {
          ZZTrace.Error(ZFILE_NAME, ie);
        }
      }
      catch (Exception oe)
      {
        ZZTrace.Error(ZFILE_NAME, oe);
        try
        {
          this.Trans.RollBack();
        }
        catch (Exception) { }
      }
      finally
      {
        // Close runs whether the handlers succeeded, committed, or failed and rolled back.
        this.Trans.Close();
        ZZTrace.Debug(ZFILE_NAME, "Finally");
      }
    }
    /// <summary>
    /// The view must be initialised from the HTTP context first, because the database name, event
    /// args, view status and logon id are read from it. setValue runs last.
    /// </summary>
    public override void OnInit(System.Web.HttpContext objHttpContext)
    {
      _UID02125AV.OnInit(objHttpContext);
      DbName = _UID02125AV.DbName;
      ZZEventArgs = _UID02125AV.ZZEventArgs;
      ZZVIEW_STATUS_CODE = _UID02125AV.ZZVIEW_STATUS_CODE;
      _UID02125AM.ZZLOGON_ID = _UID02125AV.ZZLOGON_ID;
      _UID02125AV.setValue();
    }
    /// <summary>
    /// getValue runs before the view renders, so the output reflects the state left by the
    /// handlers.
    /// </summary>
    public override void Render(HtmlTextWriter objTextWriter)
    {
      _UID02125AV.getValue();
      _UID02125AV.Render(objTextWriter);
    }
    /// <summary>
    /// Tag passed to every ZZTrace call from this class.
    /// </summary>
    private const String ZFILE_NAME = "UID02125AC";
    private const String IXLELIN_EDITION = "MIN";
    /// <summary>
    /// One instance is reused for every event on this action, so UDEF_CODE and the other settings
    /// stay as the last handler left them.
    /// </summary>
    private XEventArgs _XEventArgs = new XEventArgs();
    private UID02125AM _UID02125AM = new UID02125AM();
    private WebLookup objWebLookup = new WebLookup();
    private WebOption objWebOption = new WebOption();
    private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
    private ZZCaptions _Captions = new ZZCaptions();
    private UID02125AV _UID02125AV = new UID02125AV();
  }
  #endregion
  #region MUKIENTITY
  /// <summary>
  /// Holds one ZUTRNTPM row. The three mapped properties carry the data, and the remaining members
  /// carry status, security and audit values used by the action above.
  /// </summary>
  public class UID02125AE : EntityObject
  {
    #region FIELDS
    [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "TRANS_TP_CODE")]
    public String TRANS_TP_CODE
    {
      get { return _TRANS_TP_CODE; }
      set { _TRANS_TP_CODE = value; }
    }
    [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "TRANS_TP_NAME01")]
    public String TRANS_TP_NAME01
    {
      get { return _TRANS_TP_NAME01; }
      set { _TRANS_TP_NAME01 = value; }
    }
    [AttributeMapping(TableName = "ZUTRNTPM", ColumnName = "SIGN_CODE")]
    public String SIGN_CODE
    {
      get { return _SIGN_CODE; }
      set { _SIGN_CODE = value; }
    }
    /// <summary>
    /// The handlers commit only when this list is empty, and they copy it to the view after every
    /// call.
    /// </summary>
    public List<LogisticException> Exceptions = new List<LogisticException>();
    #endregion
    #region SYSTEMFIELDS
    public string DATA_STATUS_CODE
    {
      get { return _DATA_STATUS_CODE; }
      set { _DATA_STATUS_CODE = value; }
    }
    public string DATA_ATVT_CODE
    {
      get { return _DATA_ATVT_CODE; }
      set { _DATA_ATVT_CODE = value; }
    }
    public string ATVT_CODE
    {
      get { return _ATVT_CODE; }
      set { _ATVT_CODE = value; }
    }
    public string P_DATA
    {
      get { return _P_DATA; }
      set { _P_DATA = value; }
    }
    public Wxf Wxf
    {
      get { return _Wxf; }
      set { _Wxf = value; }
    }
    /// <summary>
    /// Built from the key on each read. For example, TRANS_TP_CODE "A1" yields the Base64 form of
    /// "TRANS_TP_CODE=A1".
    /// </summary>
    public String PK_DATA
    {
      get { return ZZGeneral.Base64Encoder("TRANS_TP_CODE=" + TRANS_TP_CODE); }
    }
    public String USECURITY_CODE1
    {
      get { return _USECURITY_CODE1; }
      set { _USECURITY_CODE1 = value; }
    }
    public String USECURITY_CODE2
    {
      get { return _USECURITY_CODE2; }
      set { _USECURITY_CODE2 = value; }
    }
    public String USECURITY_CODE3
    {
      get { return _USECURITY_CODE3; }
      set { _USECURITY_CODE3 = value; }
    }
    public String USECURITY_CODE4
    {
      get { return _USECURITY_CODE4; }
      set { _USECURITY_CODE4 = value; }
    }
    public String USECURITY_CODE5
    {
      get { return _USECURITY_CODE5; }
      set { _USECURITY_CODE5 = value; }
    }
    public String USECURITY_CODE6
    {
      get { return _USECURITY_CODE6; }
      set { _USECURITY_CODE6 = value; }
    }
    public Int32 USECURITY_RIGHT
    {
      get { return _USECURITY_RIGHT; }
      set { _USECURITY_RIGHT = value; }
    }
    public String UZADD_DATE
    {
      get { return _UZADD_DATE; }
      set { _UZADD_DATE = value; }
    }
    public String UZADD_USER
    {
      get { return _UZADD_USER; }
      set { _UZADD_USER = value; }
    }
    public String UZCHG_DATE
    {
      get { return _UZCHG_DATE; }
      set { _UZCHG_DATE = value; }
    }
    public String UZCHG_USER
    {
      get { return _UZCHG_USER; }
      set { _UZCHG_USER = value; }
    }
    #endregion
    #region PRIVATE FIELDS
    private string _TRANS_TP_CODE = "";
    private string _TRANS_TP_NAME01 = "";
    private string _SIGN_CODE = "";
    private string _DATA_ATVT_CODE = "";
    /// <summary>
    /// A new entity starts as "Unproven", so it is accepted by OnRetrieve only once the model marks
    /// it "Verified".
    /// </summary>
    private string _DATA_STATUS_CODE = "Unproven";
    private string _ATVT_CODE = "";
    private string _P_DATA = "";
    private Wxf _Wxf = new Wxf();
    private String _USECURITY_CODE1 = "";
    private String _USECURITY_CODE2 = "";
    private String _USECURITY_CODE3 = "";
    private String _USECURITY_CODE4 = "";
    private String _USECURITY_CODE5 = "";
    private String _USECURITY_CODE6 = "";
    private Int32 _USECURITY_RIGHT = 50;
    private String _UZADD_DATE = "";
    private String _UZADD_USER = "";
    private String _UZCHG_DATE = "";
    private String _UZCHG_USER = "";

    #endregion
  }
  #endregion
}
