using System.Web;
using System.Web.UI;

namespace Ixlelin.UserPanel
{
  /// <summary>
  /// The start of the screen: the host hands every request to this handler (web.config), which
  /// runs the screen action and writes its page.
  /// </summary>
  public class UID02125AH : IHttpHandler
  {
    public bool IsReusable { get { return false; } }
    public void ProcessRequest(HttpContext objHttpContext)
    {
      UID02125AUI objAction = new UID02125AUI();
      objAction.OnInit(objHttpContext);
      objAction.Process();
      objHttpContext.Response.ContentType = "text/html";
      objAction.Render(new HtmlTextWriter(objHttpContext.Response.Output));
    }
  }
}
