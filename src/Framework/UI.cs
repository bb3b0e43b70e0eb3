// Ixlelin.Framework.UI: the screen side of the framework. A screen's action reads the request
// (OnInit), runs the event's handler (Process) and writes one HTML page (Render) whose form posts
// back to the same address.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Workflow;

namespace Ixlelin.Framework.UI
{
    internal static class ZZHtml
    {
        public static string E(string cText) { return HttpUtility.HtmlAttributeEncode(cText ?? ""); }
        public static string Hidden(string cName, string cValue) { return "<input type=\"hidden\" name=\"" + E(cName) + "\" value=\"" + E(cValue) + "\">"; }
        public static string Event(string cArgs, string cStatus, string cOpts = "")
        {
            return " onclick=\"ZZEvent('" + E(cArgs) + "','" + E(cStatus) + "','" + E(cOpts) + "')\"";
        }
    }

    /// <summary>
    /// A screen's action. Process runs the handler of the event in ZZEventArgs ("EVENT;CODE"):
    /// RETRIEVE, DEFAULT, SAVE (ADDNEW or UPDATE by the view status), DELETE; any other event is
    /// user-defined, and a request without one retrieves the record as it stands.
    /// </summary>
    public class BaseAction
    {
        public StreamContext Trans;
        public string DbName = "";
        public string ZZEventArgs = "";
        public string ZZVIEW_STATUS_CODE = "";

        public virtual void OnInit(HttpContext objHttpContext) { }
        public virtual void Render(HtmlTextWriter objTextWriter) { }
        public virtual void OnRetrieve(string cDefined_Code) { }
        public virtual void OnDefault() { }
        public virtual void OnAddNew() { }
        public virtual void OnUpdate() { }
        public virtual void OnDelete() { }
        public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }

        public virtual void Process()
        {
            string[] cArgs = (ZZEventArgs + ";").Split(';');
            switch (cArgs[0])
            {
                case "":
                case "RETRIEVE": OnRetrieve(cArgs[1]); break;
                case "DEFAULT": OnDefault(); break;
                case "SAVE":
                    if (ZZVIEW_STATUS_CODE == "ADDNEW") OnAddNew();
                    else if (ZZVIEW_STATUS_CODE == "UPDATE") OnUpdate();
                    break;
                case "DELETE": OnDelete(); break;
                default: OnUserDef(cArgs[0], cArgs[1]); break;
            }
        }
    }

    /// <summary>
    /// The status data of a screen, read from the request and written back as hidden fields: the
    /// event keys blank, IsPostBack set.
    /// </summary>
    public class XStatus
    {
        private static readonly string[] EVENT_KEYS = { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" };
        private static readonly string[] KEYS = EVENT_KEYS.Concat(new[] { "ZZLiveBlock", "LOGON_LANG", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "IsPostBack" }).ToArray();
        private VContexts _Values = new VContexts();

        public void OnInit(HttpContext objHttpContext)
        {
            foreach (string cKey in KEYS) _Values[cKey] = objHttpContext.Request[cKey];
        }

        public string this[string cKey]
        {
            get { return _Values[cKey]; }
            set { _Values[cKey] = value; }
        }

        internal void Render(HtmlTextWriter objTextWriter)
        {
            foreach (string cKey in _Values.Keys)
            {
                objTextWriter.Write(ZZHtml.Hidden(cKey, EVENT_KEYS.Contains(cKey) ? "" : cKey == "IsPostBack" ? "1" : _Values[cKey]));
            }
        }
    }

    /// <summary>
    /// The signed-in users' live blocks. Stand-in for the sign-in: a block's logon id and language
    /// come from the seeded table ZZLIVE; an unknown block has none.
    /// </summary>
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();
        public string DbName = "";

        public static XLiveManagement getInstance() { return _Instance; }

        public VContexts this[string cZZLiveBlock]
        {
            get
            {
                return new StreamContext(DbName).Contexts("SELECT LOGON_ID, LOGON_LANG FROM ZZLIVE WHERE LIVE_BLOCK = @p0", cZZLiveBlock)
                    .FirstOrDefault() ?? new VContexts();
            }
        }
    }

    /// <summary>The captions of the screens (ZZCAPTION); a label without one shows its id.</summary>
    public class ZZCaptions
    {
        private VContexts _Captions = new VContexts();
        public string DbName = "";

        public void LoadCaption()
        {
            foreach (VContexts oRow in new StreamContext(DbName).Contexts("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
            {
                _Captions[oRow["UID_CODE"] + "." + oRow["LABEL_ID"]] = oRow["CAPTION"];
            }
        }

        public string Caption(string cUID_CODE, string cLABEL_ID)
        {
            string cCaption = _Captions[cUID_CODE + "." + cLABEL_ID];
            return cCaption == "" ? cLABEL_ID : cCaption;
        }
    }

    /// <summary>The tab of a screen; Create gives it its panel state.</summary>
    public class dbTab
    {
        public string UID_CODE = "";
        public StreamContext Trans;
        public WebPanels Panels;

        public void Create() { Panels = new WebPanels(); }
    }

    /// <summary>
    /// The panel state of a tab, values by panel and key, kept from one request to the next in
    /// the page's hidden field ZZPanels (Base64 "name=value" pairs joined by '|').
    /// </summary>
    public class WebPanels
    {
        private VContexts _Values = new VContexts();

        public string this[string cPanel, string cKey]
        {
            get { return _Values[cPanel + "." + cKey]; }
            set { _Values[cPanel + "." + cKey] = value; }
        }

        public void setValue(string cPanel, string cKey, VContexts oValues) { this[cPanel, cKey] = Pack(oValues); }
        public VContexts getVContexts(string cPanel, string cKey) { return Unpack(this[cPanel, cKey]); }

        internal static string Pack(VContexts oValues)
        {
            return string.Join("|", oValues.Keys.Select(c => ZZGeneral.Base64Encoder(c + "=" + oValues[c])));
        }

        internal static VContexts Unpack(string cText)
        {
            Spliter oSpliter = new Spliter(cText);
            oSpliter.DecodeBase64 = true;
            oSpliter.Split();
            return oSpliter.Values;
        }

        internal void OnInit(HttpContext objHttpContext) { _Values = Unpack(objHttpContext.Request["ZZPanels"]); }
        internal void Render(HtmlTextWriter objTextWriter) { objTextWriter.Write(ZZHtml.Hidden("ZZPanels", Pack(_Values))); }
    }

    /// <summary>
    /// A form control. STATUS_CODE: "" is always editable, "HIDDEN" a hidden field, else a list
    /// of the view statuses in which it is editable; read-only in the others.
    /// </summary>
    public class AComponent
    {
        public string Name = "";
        public string Caption = "";
        public string Text = "";
        public string STATUS_CODE = "";
        public string OnBlurEvents = "";
        public int Length;
        public int Height;
        public int Decimal_Point;
        public int COLSPAN = 1;
        public int ROWSPAN = 1;
        public int Index;
        public bool Compulsory;
        public bool NEW_LINE;
        public bool NEW_CELL;
        public bool LINE_REVEAL;

        internal bool Hidden { get { return STATUS_CODE == "HIDDEN"; } }

        internal string Html(string cVIEW_STATUS_CODE)
        {
            if (Hidden) return ZZHtml.Hidden(Name, Text);
            bool bEditable = STATUS_CODE == "" || STATUS_CODE.Split(',').Contains(cVIEW_STATUS_CODE);
            return Input((bEditable ? "" : " readonly") + (OnBlurEvents == "" ? "" : " onblur=\"" + ZZHtml.E(OnBlurEvents) + "\""));
        }

        protected virtual string Input(string cMore)
        {
            return "<input type=\"" + InputType + "\" name=\"" + ZZHtml.E(Name) + "\" value=\"" + ZZHtml.E(Text) + "\""
                + (Length > 0 ? " maxlength=\"" + Length + "\"" : "") + cMore + ">";
        }

        protected virtual string InputType { get { return "text"; } }
    }

    public class WebTextBox : AComponent { }
    public class WebDateBox : AComponent { protected override string InputType { get { return "date"; } } }
    public class WebHideBox : AComponent { protected override string InputType { get { return "hidden"; } } }

    public class WebFloatBox : AComponent
    {
        protected override string InputType { get { return "number"; } }
        protected override string Input(string cMore) { return base.Input(cMore + " step=\"" + Math.Pow(10, -Decimal_Point) + "\""); }
    }

    public class WebCheckBox : AComponent
    {
        protected override string Input(string cMore)
        {
            return "<input type=\"checkbox\" name=\"" + ZZHtml.E(Name) + "\" value=\"1\"" + (Text == "1" ? " checked" : "") + cMore + ">";
        }
    }

    /// <summary>A caption that shows its text; nothing is posted from it.</summary>
    public class WebCaption : AComponent
    {
        protected override string Input(string cMore) { return "<span id=\"" + ZZHtml.E(Name) + "\">" + ZZHtml.E(Text) + "</span>"; }
    }

    /// <summary>
    /// The form: its controls in Index order, then those that the rights allow (AuthObject), in
    /// rows of caption and control; a control with NEW_LINE starts a row.
    /// </summary>
    public class XForm
    {
        internal List<AComponent> Objects = new List<AComponent>();
        private List<AComponent> _AuthObjects = new List<AComponent>();
        public string UID_CODE = "";
        public string DbName = "";

        public void AddObject(AComponent oComponent) { Objects.Add(oComponent); }
        public void AuthObject(AComponent oComponent) { _AuthObjects.Add(oComponent); }

        /// <summary>A control named in a dependency posts the dependency's event when it is left.</summary>
        public void AddXDepend(List<VContexts> oDepends)
        {
            foreach (VContexts oDepend in oDepends)
            {
                foreach (AComponent o in Objects.Where(o => o.Name == oDepend["CONTROL_NAME"]))
                {
                    o.OnBlurEvents = "ZZEvent('" + oDepend["EVENT_ARGS"] + "','')";
                }
            }
        }

        internal void Render(HtmlTextWriter objTextWriter, string cVIEW_STATUS_CODE)
        {
            objTextWriter.Write("<table class=\"XForm\"><tr>");
            bool bFirst = true;
            foreach (AComponent o in Objects.OrderBy(o => o.Index).Concat(_AuthObjects).Where(o => !o.Hidden))
            {
                if (o.NEW_LINE && !bFirst) objTextWriter.Write("</tr><tr>");
                bFirst = false;
                objTextWriter.Write("<th>" + ZZHtml.E(o.Caption) + (o.Compulsory ? " *" : "") + "</th><td colspan=\"" + o.COLSPAN
                    + "\" rowspan=\"" + o.ROWSPAN + "\">" + o.Html(cVIEW_STATUS_CODE) + "</td>");
            }
            objTextWriter.Write("</tr></table>" + string.Concat(Objects.Where(o => o.Hidden).Select(o => o.Html(cVIEW_STATUS_CODE))));
        }
    }

    /// <summary>The option box: as a select box, its value is its first option until another is chosen.</summary>
    public class WebOption
    {
        private List<string[]> _Options = new List<string[]>();
        private string _Text;
        public string Name = "";
        public string STATUS_CODE = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";

        public void Add(string cValue, string cCaption) { _Options.Add(new[] { cValue, cCaption }); }

        public string Text
        {
            get { return _Text ?? (_Options.Count > 0 ? _Options[0][0] : ""); }
            set { _Text = value; }
        }

        internal void Render(HtmlTextWriter objTextWriter)
        {
            if (STATUS_CODE == "HIDDEN")
            {
                objTextWriter.Write(ZZHtml.Hidden(Name, Text));
                return;
            }
            objTextWriter.Write("<select name=\"" + ZZHtml.E(Name) + "\">");
            foreach (string[] o in _Options)
            {
                objTextWriter.Write("<option value=\"" + ZZHtml.E(o[0]) + "\"" + (o[0] == Text ? " selected" : "") + ">" + ZZHtml.E(o[1]) + "</option>");
            }
            objTextWriter.Write("</select>");
        }
    }

    /// <summary>The lookup: the search text (Txt_Quick_Search), the option box of columns and the search button.</summary>
    public class WebLookup
    {
        public string UGET_CODE = "";
        public string DbName = "";
        public string Text = "";
        public StreamContext Trans;
        public WebOption XWebOption;

        internal void Render(HtmlTextWriter objTextWriter)
        {
            objTextWriter.Write("<div class=\"WebLookup\"><input type=\"text\" name=\"Txt_Quick_Search\" value=\"" + ZZHtml.E(Text) + "\">");
            XWebOption.Render(objTextWriter);
            objTextWriter.Write("<input type=\"button\" value=\"Search\"" + ZZHtml.Event("RETRIEVE;LOOKUP", "VIEW") + "></div>");
        }
    }

    /// <summary>
    /// The list of a seeded query for a user with the ACCESS right, PageSize rows a page (its
    /// state, VIEW_STATUS, holds the PAGE), filtered by AddXWhereClause; the row of Pointer_Value
    /// is marked, and in lookup mode (WxfLook_Up) a row picks its record up.
    /// </summary>
    public class WebCellsPanel
    {
        private List<string[]> _Wheres = new List<string[]>();
        private Wxf _Wxf = new Wxf();
        private string _ZZLiveBlock = "";
        public string ZZMUKI_EDITION = "";
        public string Name = "";
        public string UID_CODE = "";
        public string USQL_CODE = "";
        public string STATUS_CODE = "";
        public string DbName = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public string ZZEventArgs = "";
        public string Pointer_Value = "";
        public bool IsRender;
        public bool WxfLook_Up;
        public int PageSize;
        public StreamContext Trans;
        public VContexts VIEW_STATUS = new VContexts();

        public void OnInit(HttpContext objHttpContext)
        {
            VIEW_STATUS["PAGE"] = objHttpContext.Request[Name + "_PAGE"];
            _ZZLiveBlock = objHttpContext.Request["ZZLiveBlock"] ?? "";
        }

        public void AddXWhereClause(string cKind, string cColumns, string cText) { _Wheres.Add(new[] { cKind, cColumns, cText }); }

        public void Process()
        {
            ZZSQLStatement oStatement = new ZZSQLStatement();
            oStatement.Trans = Trans;
            oStatement.UID_CODE = UID_CODE;
            oStatement.ZZLiveBlock = _ZZLiveBlock;
            oStatement.Process(USQL_CODE);
            ZZDocsPermission oPermission = new ZZDocsPermission();
            oPermission.Trans = Trans;
            if (!oPermission.AccessRight(UID_CODE, oStatement.ZZLOGON_ID, "ACCESS")) return;
            foreach (string[] o in _Wheres) oStatement.oZZQLite.AddXWhereClause(o[0], o[1], o[2]);
            oStatement.oZZQLite.Make();
            _Wxf = oStatement.oZZQLite.Rows();
        }

        internal void Render(HtmlTextWriter objTextWriter)
        {
            if (!IsRender) return;
            ZZCaptions oCaptions = new ZZCaptions();
            oCaptions.DbName = DbName;
            oCaptions.LoadCaption();
            int iPage = VIEW_STATUS.getInteger("PAGE");
            objTextWriter.Write(ZZHtml.Hidden(Name + "_PAGE", iPage.ToString()) + "<table class=\"Wxf\"><tr>");
            foreach (AttributeMapping o in _Wxf.Columns) objTextWriter.Write("<th>" + ZZHtml.E(oCaptions.Caption(UID_CODE, "lbl_" + o.ColumnName)) + "</th>");
            objTextWriter.Write("</tr>");
            foreach (VContexts oRow in _Wxf.Rows.Skip(iPage * PageSize).Take(PageSize))
            {
                objTextWriter.Write("<tr" + (oRow["PK_DATA"] == Pointer_Value ? " class=\"Pointer\"" : "")
                    + (WxfLook_Up ? ZZHtml.Event("RETRIEVE;PICKUP", "VIEW", oRow["PK_DATA"]) : "") + ">");
                foreach (AttributeMapping o in _Wxf.Columns) objTextWriter.Write("<td>" + ZZHtml.E(oRow[o.Name]) + "</td>");
                objTextWriter.Write("</tr>");
            }
            objTextWriter.Write("</table><div class=\"Pages\">");
            for (int i = 0; i * PageSize < _Wxf.Rows.Count; i++)
            {
                objTextWriter.Write("<a href=\"#\" onclick=\"var f=document.forms[0];f." + ZZHtml.E(Name) + "_PAGE.value=" + i + ";f.submit();return false\">" + (i + 1) + "</a> ");
            }
            objTextWriter.Write("</div>");
        }
    }

    /// <summary>Toolbar buttons: each posts its event and status.</summary>
    public class WebBTNS
    {
        internal List<VContexts> BTNS = new List<VContexts>();

        internal void Render(HtmlTextWriter objTextWriter)
        {
            objTextWriter.Write("<div class=\"WebBTNS\">");
            foreach (VContexts o in BTNS)
            {
                objTextWriter.Write("<input type=\"button\" value=\"" + ZZHtml.E(o["CAPTION"]) + "\"" + ZZHtml.Event(o["EVENT_ARGS"], o["EVENT_STATUS"]) + ">");
            }
            objTextWriter.Write("</div>");
        }
    }

    /// <summary>The toolbar of a screen from its button sets (ZZBTNS).</summary>
    public class dbToolbar
    {
        public string BTNS_CODE = "";
        public string UID_CODE = "";
        public string DATA_STATUS_CODE = "";
        public StreamContext Trans;
        public WebBTNS XWebBTNS = new WebBTNS();

        public void Process()
        {
            ZZBTNS oZZBTNS = new ZZBTNS();
            oZZBTNS.BTNS_CODE = BTNS_CODE;
            oZZBTNS.UID_CODE = UID_CODE;
            oZZBTNS.Trans = Trans;
            oZZBTNS.DATA_STATUS_CODE = DATA_STATUS_CODE;
            oZZBTNS.Process();
            XWebBTNS.BTNS = oZZBTNS.BTNS;
        }
    }

    /// <summary>The extra fields of a screen (ZZCDF), in ORDINAL order.</summary>
    public class ZZCDF
    {
        public string UID_CODE = "";
        public StreamContext Trans;
        public List<VContexts> ZZCDFS = new List<VContexts>();

        public void Process() { ZZCDFS = Trans.Contexts("SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE); }
    }

    /// <summary>The dependencies of a screen's controls (ZZDEPEND): the event a control posts when it is left.</summary>
    public class XDepend
    {
        public string UID_CODE = "";
        public StreamContext Trans;
        public List<VContexts> Depends = new List<VContexts>();

        public void Process() { Depends = Trans.Contexts("SELECT CONTROL_NAME, EVENT_ARGS FROM ZZDEPEND WHERE UID_CODE = @p0", UID_CODE); }
    }

    /// <summary>The options of a screen; this screen only hands it the screen and transaction.</summary>
    public class XOption
    {
        public string UID_CODE = "";
        public StreamContext Trans;
    }

    /// <summary>
    /// The page: the form posting back to the same address, the status data and panel state as
    /// hidden fields, the exceptions, the toolbar, the lookup, the form and the list.
    /// </summary>
    public class Window
    {
        private WebPanels _Panels = new WebPanels();
        private WebLookup _Lookup;
        private XForm _Form;
        private WebCellsPanel _WxfPanel;
        private WebBTNS _ToolBar = new WebBTNS();
        private string _Path = "";
        public StreamContext Trans;
        public string ZZLiveBlock = "";
        public string LOGON_LANG = "";
        public string DbName = "";
        public string UID_CODE = "";
        public string Template = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public XStatus WindowsStatus = new XStatus();
        public List<LogisticException> Exceptions = new List<LogisticException>();

        public void AddPanels(WebPanels oPanels) { _Panels = oPanels; }
        public void AddLookUp(WebLookup oLookup) { _Lookup = oLookup; }
        public void AddWebForm(XForm oForm) { _Form = oForm; }
        public void AddWxfPanel(WebCellsPanel oWxfPanel) { _WxfPanel = oWxfPanel; }
        public void AddToolBar(WebBTNS oToolBar) { _ToolBar = oToolBar; }

        /// <summary>Puts the posted values back into the panels, the form's controls, the lookup and the option box.</summary>
        public void OnInit(HttpContext objHttpContext)
        {
            HttpRequest oRequest = objHttpContext.Request;
            _Path = oRequest.Path;
            _Panels.OnInit(objHttpContext);
            foreach (AComponent o in _Form.Objects.Where(o => oRequest[o.Name] != null)) o.Text = oRequest[o.Name];
            if (oRequest["Txt_Quick_Search"] != null) _Lookup.Text = oRequest["Txt_Quick_Search"];
            if (oRequest[_Lookup.XWebOption.Name] != null) _Lookup.XWebOption.Text = oRequest[_Lookup.XWebOption.Name];
        }

        public void Render(HtmlTextWriter objTextWriter)
        {
            objTextWriter.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + ZZHtml.E(UID_CODE) + "</title><script>"
                + "function ZZEvent(a,s,o){var f=document.forms[0];f.ZZEventArgs.value=a;f.ZZEventStatus.value=s;f.ZZEventOpts.value=o||'';f.submit();}"
                + "</script></head><body><form method=\"post\" action=\"" + ZZHtml.E(_Path) + "\">");
            WindowsStatus.Render(objTextWriter);
            _Panels.Render(objTextWriter);
            objTextWriter.Write("<ul class=\"Exceptions\">");
            foreach (LogisticException o in Exceptions)
            {
                objTextWriter.Write("<li>" + ZZHtml.E(o.Name + ": " + o.Logistic + (o.Refx == "" ? "" : " (" + o.Refx + ")")) + "</li>");
            }
            objTextWriter.Write("</ul>");
            _ToolBar.Render(objTextWriter);
            _Lookup.Render(objTextWriter);
            _Form.Render(objTextWriter, VIEW_STATUS_CODE);
            if (_WxfPanel != null) _WxfPanel.Render(objTextWriter);
            objTextWriter.Write("</form></body></html>");
            objTextWriter.Flush();
        }
    }
}
