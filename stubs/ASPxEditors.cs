// 替身 (stand-in)：DevExpress 的 ASPxComboBox、ASPxCheckBoxList，依此頁寫成，以 DropDownList、CheckBoxList 為底。
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web.ASPxEditors;

public class ASPxComboBox : DropDownList, IPostBackEventHandler
{
    public string ValueField
    {
        get { return DataValueField; }
        set { DataValueField = value; }
    }

    public string TextField
    {
        get { return DataTextField; }
        set { DataTextField = value; }
    }

    public event ButtonEditClickEventHandler ButtonClick;

    protected override void Render(HtmlTextWriter writer)
    {
        base.Render(writer);
        // Always draws one 新增 button whose full-page postback raises ButtonClick; the real combo
        // box draws only the buttons listed in its Buttons collection.
        writer.Write(" <input type=\"button\" value=\"新增\" onclick=\"{0}\" />", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackEventReference(this, "")));
    }

    public void RaisePostBackEvent(string eventArgument)
    {
        if (ButtonClick != null)
        {
            ButtonClick(this, new ButtonEditClickEventArgs());
        }
    }
}

public delegate void ButtonEditClickEventHandler(object source, ButtonEditClickEventArgs e);

public class ButtonEditClickEventArgs : EventArgs
{
}

public class ASPxCheckBoxList : CheckBoxList
{
    public string ValueField
    {
        get { return DataValueField; }
        set { DataValueField = value; }
    }

    public string TextField
    {
        get { return DataTextField; }
        set { DataTextField = value; }
    }
}
