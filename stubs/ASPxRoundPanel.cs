// 替身 (stand-in)：DevExpress 的 ASPxRoundPanel，由此頁的程式碼與標記寫成，不是 DevExpress 的程式碼。
// 以 ASP.NET 的 Panel 為底，HeaderText 顯示為 GroupingText 的標題。
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxRoundPanel
{
    public class ASPxRoundPanel : Panel
    {
        public string HeaderText
        {
            get { return GroupingText; }
            set { GroupingText = value; }
        }
    }
}
