// 替身 (stand-in)：DevExpress 的 ASPxRoundPanel，依此頁寫成，以 Panel 的 GroupingText 為標題。
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxRoundPanel;

public class ASPxRoundPanel : Panel
{
    /// <summary>
    /// Renders as a fieldset legend, not a DevExpress panel header.
    /// </summary>
    public string HeaderText
    {
        get { return GroupingText; }
        set { GroupingText = value; }
    }
}
