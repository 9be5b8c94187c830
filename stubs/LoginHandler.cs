// 替身 (stand-in)：後台的登入 (不重寫)：Login.ashx?id=&name= 只設定 Session，不做檢查；權限仍由頁面的 CheckUserMenu 檢查。
using System.Web;
using System.Web.SessionState;

namespace Stubs;

public class LoginHandler : IHttpHandler, IRequiresSessionState
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        context.Session["LoginUserId"] = context.Request.QueryString["id"];
        context.Session["LoginUserName"] = context.Request.QueryString["name"];
        context.Response.Redirect("HQ_LineNotify2.aspx?Sel=HQ_LineNotify2");
    }
}
