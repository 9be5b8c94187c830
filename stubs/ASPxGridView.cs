// 替身 (stand-in)：DevExpress 的 ASPxGridView，依此頁寫成：HTML 表格、完整回傳，狀態存於 ViewState。
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web.ASPxGridView;

[ParseChildren(true)]
public class ASPxGridView : Control, INamingContainer, IPostBackEventHandler
{
    private const int NewRowIndex = -2;
    private List<object> rows;
    private Control detailContainer;
    private Dictionary<GridViewDataColumn, Control> editors = new Dictionary<GridViewDataColumn, Control>();
    private ASPxDataValidationEventArgs validation = new ASPxDataValidationEventArgs();

    public string DataSourceID { get; set; }
    public string KeyFieldName { get; set; }
    public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();
    public GridViewTemplates Templates { get; } = new GridViewTemplates();
    public GridViewClientSideEvents ClientSideEvents { get; } = new GridViewClientSideEvents();
    /// <summary>
    /// Keys are not checked here and every value is sent as a string. DevExpress requires each key
    /// to start with cp, and it sends numbers and booleans as such.
    /// </summary>
    public Dictionary<string, object> JSProperties { get; } = new Dictionary<string, object>();
    public GridViewDetailRows DetailRows => new GridViewDetailRows { Grid = this };
    public bool IsNewRowEditing => EditingRowIndex == NewRowIndex;

    public int FocusedRowIndex
    {
        get { return (int?)ViewState["FocusedRowIndex"] ?? -1; }
        set { ViewState["FocusedRowIndex"] = value; }
    }

    private int EditingRowIndex
    {
        get { return (int?)ViewState["EditingRowIndex"] ?? -1; }
        set { ViewState["EditingRowIndex"] = value; RecreateChildControls(); }
    }

    /// <summary>
    /// Only one detail row can be open here, and opening another closes the first. DevExpress can
    /// keep several open unless it is set to allow only one.
    /// </summary>
    internal int ExpandedRowIndex
    {
        get { return (int?)ViewState["ExpandedRowIndex"] ?? -1; }
        set { ViewState["ExpandedRowIndex"] = value; RecreateChildControls(); }
    }

    public event EventHandler<ASPxDataInitNewRowEventArgs> InitNewRow;
    public event EventHandler<ASPxStartRowEditingEventArgs> StartRowEditing;
    public event EventHandler<ASPxGridViewEditorEventArgs> CellEditorInitialize;
    public event EventHandler<ASPxDataValidationEventArgs> RowValidating;
    public event EventHandler<ASPxDataInsertingEventArgs> RowInserting;
    public event EventHandler<ASPxDataUpdatingEventArgs> RowUpdating;
    public event EventHandler<ASPxDataUpdatedEventArgs> RowUpdated;
    public event EventHandler<ASPxDataDeletingEventArgs> RowDeleting;
    public event EventHandler<ASPxDataDeletedEventArgs> RowDeleted;
    public event EventHandler<ASPxGridViewTableRowEventArgs> HtmlRowCreated;
    public event EventHandler<ASPxGridViewTableDataCellEventArgs> HtmlDataCellPrepared;
    public event EventHandler<ASPxGridViewDetailRowEventArgs> DetailRowExpandedChanged;

    private IEnumerable<GridViewDataColumn> DataColumns => Columns.OfType<GridViewDataColumn>();

    #region 資料列
    private List<object> Rows
    {
        get
        {
            if (rows == null)
            {
                rows = new List<object>();
                GetView().Select(DataSourceSelectArguments.Empty, data => rows.AddRange(data.Cast<object>()));
            }
            return rows;
        }
    }

    private DataSourceView GetView()
    {
        for (Control container = this; ; container = container.NamingContainer)
        {
            if (container.FindControl(DataSourceID) is IDataSource source)
            {
                return source.GetView("");
            }
        }
    }

    // 重新向資料來源取列，編輯中的值不變
    public override void DataBind()
    {
        rows = null;
    }

    public object GetRowValues(int visibleIndex, string fieldName)
    {
        return visibleIndex >= 0 && visibleIndex < Rows.Count ? DataBinder.GetPropertyValue(Rows[visibleIndex], fieldName) : null;
    }

    private OrderedDictionary RowKeys(int visibleIndex)
    {
        return new OrderedDictionary { { KeyFieldName, GetRowValues(visibleIndex, KeyFieldName) } };
    }
    #endregion

    #region 子控制項：明細列與編輯器
    protected override void LoadViewState(object savedState)
    {
        base.LoadViewState(savedState);
        EnsureChildControls();
    }

    private void RecreateChildControls()
    {
        Controls.Clear();
        ChildControlsCreated = false;
        EnsureChildControls();
    }

    protected override void CreateChildControls()
    {
        detailContainer = null;
        editors.Clear();
        if (ExpandedRowIndex >= 0 && Templates.DetailRow != null)
        {
            detailContainer = new GridViewTemplateContainer { ID = "DXDetail" };
            Templates.DetailRow.InstantiateIn(detailContainer);
            Controls.Add(detailContainer);
        }
        if (EditingRowIndex == -1)
        {
            return;
        }
        foreach (GridViewDataColumn column in DataColumns)
        {
            string id = "DXEdit_" + column.FieldName;
            Control editor;
            if (column.EditItemTemplate != null)
            {
                editor = new GridViewTemplateContainer { ID = id };
                column.EditItemTemplate.InstantiateIn(editor);
            }
            else
            {
                TextBox textBox = new TextBox { ID = id };
                CellEditorInitialize?.Invoke(this, new ASPxGridViewEditorEventArgs { Column = column, Editor = textBox });
                editor = textBox;
            }
            editors[column] = editor;
            Controls.Add(editor);
        }
    }

    public Control FindEditRowCellTemplateControl(GridViewDataColumn column, string id)
    {
        EnsureChildControls();
        return editors.TryGetValue(column, out Control editor) ? editor.FindControl(id) : null;
    }
    #endregion

    #region 命令：展開、新增、編輯、更新、取消、刪除
    public void RaisePostBackEvent(string eventArgument)
    {
        string[] command = eventArgument.Split('|');
        int index = command.Length > 1 ? int.Parse(command[1]) : -1;
        switch (command[0])
        {
            case "Expand":
                bool expanded = ExpandedRowIndex != index;
                ExpandedRowIndex = expanded ? index : -1;
                detailContainer?.DataBind();
                DetailRowExpandedChanged?.Invoke(this, new ASPxGridViewDetailRowEventArgs { VisibleIndex = index, Expanded = expanded });
                break;
            case "New":
                OrderedDictionary newValues = new OrderedDictionary();
                InitNewRow?.Invoke(this, new ASPxDataInitNewRowEventArgs { NewValues = newValues });
                StartEditing(NewRowIndex, field => newValues[field]);
                break;
            case "Edit":
                // These arguments have no Cancel and no key, unlike DevExpress, so a handler can
                // neither stop the edit nor tell which row it is for.
                StartRowEditing?.Invoke(this, new ASPxStartRowEditingEventArgs());
                StartEditing(index, field => GetRowValues(index, field));
                break;
            case "Update":
                UpdateEditingRow();
                break;
            case "Cancel":
                EditingRowIndex = -1;
                break;
            case "Delete":
                ASPxDataDeletingEventArgs deleting = new ASPxDataDeletingEventArgs { Keys = RowKeys(index) };
                RowDeleting?.Invoke(this, deleting);
                if (!deleting.Cancel)
                {
                    GetView().Delete(deleting.Keys, null, (affected, ex) => false);
                    rows = null;
                    RowDeleted?.Invoke(this, new ASPxDataDeletedEventArgs());
                }
                break;
        }
    }

    private void StartEditing(int rowIndex, Func<string, object> value)
    {
        EditingRowIndex = rowIndex;
        foreach (KeyValuePair<GridViewDataColumn, Control> editor in editors)
        {
            if (editor.Value is TextBox textBox)
            {
                textBox.Text = Convert.ToString(value(editor.Key.FieldName));
            }
            else
            {
                editor.Value.DataBind();
            }
        }
    }

    private void UpdateEditingRow()
    {
        OrderedDictionary newValues = new OrderedDictionary();
        foreach (KeyValuePair<GridViewDataColumn, Control> editor in editors)
        {
            if (editor.Value is TextBox textBox)
            {
                // 唯讀的編輯器傳回該列原本的值
                newValues[editor.Key.FieldName] = textBox.ReadOnly && !IsNewRowEditing ? GetRowValues(EditingRowIndex, editor.Key.FieldName) : textBox.Text;
            }
        }
        validation = new ASPxDataValidationEventArgs { NewValues = newValues };
        RowValidating?.Invoke(this, validation);
        if (validation.Errors.Count > 0 || !String.IsNullOrEmpty(validation.RowError))
        {
            return;
        }
        if (IsNewRowEditing)
        {
            // The data source is called whatever the handler does. In DevExpress, setting e.Cancel
            // skips the insert or the update.
            RowInserting?.Invoke(this, new ASPxDataInsertingEventArgs { NewValues = newValues });
            GetView().Insert(newValues, (affected, ex) => false);
        }
        else
        {
            RowUpdating?.Invoke(this, new ASPxDataUpdatingEventArgs { NewValues = newValues });
            GetView().Update(RowKeys(EditingRowIndex), newValues, null, (affected, ex) => false);
            RowUpdated?.Invoke(this, new ASPxDataUpdatedEventArgs());
        }
        rows = null;
        EditingRowIndex = -1;
    }
    #endregion

    #region 輸出 HTML
    private string Link(string command, string text)
    {
        return String.Format("<a href=\"{0}\">{1}</a> ", HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, command)), text);
    }

    protected override void Render(HtmlTextWriter writer)
    {
        GridViewCommandColumn commandColumn = Columns.OfType<GridViewCommandColumn>().FirstOrDefault();
        bool hasDetail = Templates.DetailRow != null;
        writer.Write("<table id=\"{0}\" border=\"1\" cellspacing=\"0\"><tr>{1}", ClientID, hasDetail ? "<th></th>" : "");
        if (commandColumn != null)
        {
            writer.Write("<th>{0}</th>", commandColumn.ShowNewButton ? Link("New", "新增") : "");
        }
        foreach (GridViewDataColumn column in DataColumns)
        {
            writer.Write("<th>{0}</th>", HttpUtility.HtmlEncode(column.Caption ?? column.FieldName));
        }
        writer.Write("</tr>");
        if (IsNewRowEditing)
        {
            RenderEditForm(writer);
        }
        for (int i = 0; i < Rows.Count; i++)
        {
            TableRow row = new TableRow();
            // Only the attributes a handler adds to e.Row reach the output, and its cells and
            // styles are dropped. DevExpress renders the row it passes.
            HtmlRowCreated?.Invoke(this, new ASPxGridViewTableRowEventArgs { RowType = GridViewRowType.Data, Row = row });
            foreach (GridViewDataColumn column in DataColumns)
            {
                // Unlike DevExpress, these arguments carry no Cell, so this event can read the
                // value but cannot change the rendered cell.
                HtmlDataCellPrepared?.Invoke(this, new ASPxGridViewTableDataCellEventArgs { DataColumn = column, CellValue = GetRowValues(i, column.FieldName) });
            }
            if (i == EditingRowIndex)
            {
                RenderEditForm(writer);
                continue;
            }
            writer.Write("<tr");
            foreach (string name in row.Attributes.Keys)
            {
                writer.WriteAttribute(name, row.Attributes[name]);
            }
            writer.Write(">");
            if (hasDetail)
            {
                writer.Write("<td>{0}</td>", Link("Expand|" + i, i == ExpandedRowIndex ? "－" : "＋"));
            }
            if (commandColumn != null)
            {
                writer.Write("<td>{0}{1}</td>", commandColumn.ShowEditButton ? Link("Edit|" + i, "編輯") : "", commandColumn.ShowDeleteButton ? Link("Delete|" + i, "刪除") : "");
            }
            foreach (GridViewDataColumn column in DataColumns)
            {
                writer.Write("<td>{0}</td>", HttpUtility.HtmlEncode(Convert.ToString(GetRowValues(i, column.FieldName))));
            }
            writer.Write("</tr>");
            if (i == ExpandedRowIndex && detailContainer != null)
            {
                writer.Write("<tr><td colspan=\"99\">");
                detailContainer.RenderControl(writer);
                writer.Write("</td></tr>");
            }
        }
        writer.Write("</table>");
        if (Page.IsPostBack && ClientSideEvents.EndCallback != null)
        {
            // JSProperties 寫到用戶端物件上，再以它呼叫 EndCallback
            string properties = String.Join(",", JSProperties.Select(p => HttpUtility.JavaScriptStringEncode(p.Key, true) + ":" + HttpUtility.JavaScriptStringEncode(Convert.ToString(p.Value), true)));
            // Here this runs on every postback render, not after a callback. Its s is a plain
            // object holding the properties rather than a client grid, so grid methods are not on
            // it.
            writer.Write("<script type=\"text/javascript\">({0})({{{1}}}, {{}});</script>", ClientSideEvents.EndCallback, properties);
        }
    }

    private void RenderEditForm(HtmlTextWriter writer)
    {
        writer.Write("<tr><td colspan=\"99\"><table>");
        foreach (KeyValuePair<GridViewDataColumn, Control> editor in editors)
        {
            writer.Write("<tr><td>{0}</td><td>", HttpUtility.HtmlEncode(editor.Key.Caption ?? editor.Key.FieldName));
            editor.Value.RenderControl(writer);
            writer.Write(" <span class=\"dxgvError\">{0}</span></td></tr>", HttpUtility.HtmlEncode(validation.Errors.TryGetValue(editor.Key, out string error) ? error : ""));
        }
        writer.Write("</table><div class=\"dxgvRowError\">{0}</div>{1}{2}</td></tr>", HttpUtility.HtmlEncode(validation.RowError), Link("Update", "更新"), Link("Cancel", "取消"));
    }
    #endregion
}

internal class GridViewTemplateContainer : Control, INamingContainer
{
}

public class GridViewDetailRows
{
    internal ASPxGridView Grid;

    public void CollapseAllRows()
    {
        Grid.ExpandedRowIndex = -1;
    }
}

public class GridViewTemplates
{
    public ITemplate DetailRow { get; set; }
}

public class GridViewClientSideEvents
{
    public string EndCallback { get; set; }
}

[ParseChildren(true)]
public class GridViewColumn
{
    public string Caption { get; set; }
}

public class GridViewDataColumn : GridViewColumn
{
    public string FieldName { get; set; }

    public ITemplate EditItemTemplate { get; set; }
}

public class GridViewCommandColumn : GridViewColumn
{
    public bool ShowNewButton { get; set; }
    public bool ShowEditButton { get; set; }
    public bool ShowDeleteButton { get; set; }
}

public class GridViewColumnCollection : Collection<GridViewColumn>
{
    public GridViewColumn this[string fieldName] => this.OfType<GridViewDataColumn>().FirstOrDefault(c => c.FieldName == fieldName);
}

public enum GridViewRowType
{
    Data
}

public class ASPxGridViewTableRowEventArgs : EventArgs
{
    public GridViewRowType RowType { get; internal set; }
    public TableRow Row { get; internal set; }
}

public class ASPxGridViewTableDataCellEventArgs : EventArgs
{
    public GridViewDataColumn DataColumn { get; internal set; }
    public object CellValue { get; internal set; }
}

public class ASPxGridViewEditorEventArgs : EventArgs
{
    public GridViewDataColumn Column { get; internal set; }
    public TextBox Editor { get; internal set; }
}

public class ASPxStartRowEditingEventArgs : EventArgs
{
}

public class ASPxGridViewDetailRowEventArgs : EventArgs
{
    public int VisibleIndex { get; internal set; }
    public bool Expanded { get; internal set; }
}
