// 替身 (stand-in)：後台的登入，不在此專案中，也不重寫。
// Login.ashx?id=...&name=... 只設定 Session["LoginUserId"] 與 Session["LoginUserName"] 後轉到 LINE 通報設定頁，不做任何檢查；
// 權限仍由頁面自己的 CheckUserMenu 檢查。
using System.Web;
using System.Web.SessionState;

namespace Stubs
{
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
}
