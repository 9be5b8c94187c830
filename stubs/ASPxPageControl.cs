// 替身 (stand-in)：DevExpress 的 ASPxPageControl，依此頁寫成，以 MultiView 為底，頁籤以回傳切換。
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxTabControl;

public class ASPxPageControl : MultiView, IPostBackEventHandler
{
    public int ActiveTabIndex
    {
        get { return ActiveViewIndex; }
        set { ActiveViewIndex = value; }
    }

    protected override void Render(HtmlTextWriter writer)
    {
        writer.Write("<div class=\"dxtcTabs\">");
        for (int i = 0; i < Views.Count; i++)
        {
            string text = HttpUtility.HtmlEncode(((TabPage)Views[i]).Text);
            if (i == ActiveViewIndex)
            {
                writer.Write("<b>[{0}]</b> ", text);
            }
            else
            {
                writer.Write("<a href=\"{0}\">[{1}]</a> ", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString())), text);
            }
        }
        writer.Write("</div>");
        base.Render(writer);
    }

    public void RaisePostBackEvent(string eventArgument)
    {
        // Tabs switch only through a full postback carrying the tab index; the real control
        // switches them in the browser by default.
        ActiveViewIndex = int.Parse(eventArgument);
    }
}

public class TabPage : View
{
    public string Text { get; set; }
}
