/*
 * Maintains LINE notification clients and, under each one, the jobs linked to it. The master grid
 * ASPxGridView1 edits the client rows, each keyed by Client_ID. The detail grid ASPxGridView2,
 * nested inside it, lists that client's jobs through edsLINE_clientdoc_d. A second nested grid,
 * ASPxGridView3, is rebound after the Client_ID parameter of sdsLineNotify is refilled. The master
 * grid's focused row is the shared state: expanding a detail row moves the focus there, and every
 * later postback, rebind and job insert reads Client_ID from the focused row, with SetClientFilter
 * applied before each DataBind of the detail grid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxGridView;
using DevExpress.Web.ASPxTabControl;
using mainlib;
using dblib;
using System.Drawing;
using DevExpress.Web.Data;
using DevExpress.Data;
using System.Data.Objects;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;

public partial class HQ_LineNotify2 : System.Web.UI.Page
{
    //全域常數
    private int COSNT_FAILURE = 1;
    private int COSNT_SUCCEED = 0;
    private String COSNT_L1 = "1";
    private String COSNT_L2 = "2";
    private String COSNT_L3 = "3";
    private short COSNT_NOUSED = 1;
    private short COSNT_USED = 0;

    /// <summary>
    /// Page-wide search for the first control of type T whose ID matches, ignoring case; returns
    /// null when nothing matches.
    /// </summary>
    public T FindControl<T>(string id) where T : Control
    {
        return FindControl<T>(this.Page, id);
    }

    #region 尋找控制項
    /// <summary>
    /// Depth-first search through the control tree. A control that is already of type T but has a
    /// different ID is skipped without searching its children, so a grid nested inside another grid
    /// is found only when the search starts at the outer grid. This is why the handlers look up
    /// ASPxGridView2, ASPxGridView3 and ASPxPageControl2 starting from ASPxGridView1 rather than
    /// from the page.
    /// </summary>
    public static T FindControl<T>(Control startingControl, string id) where T : Control
    {
        T found = default(T);
        int controlCount = startingControl.Controls.Count;
        if (controlCount > 0)
        {
            for (int i = 0; i < controlCount; i++)
            {
                Control activeControl = startingControl.Controls[i];
                if (activeControl is T)
                {
                    found = startingControl.Controls[i] as T;
                    // The third argument true makes the ID comparison ignore case.
                    if (string.Compare(id, found.ID, true) == 0)
                    {
                        break;
                    }
                    // Resets found so that a type match with the wrong ID is not returned when the
                    // loop ends.
                    found = default(T);
                }
                else
                {
                    // Recurses only into controls that are not of type T; the first hit stops the
                    // scan of the remaining siblings.
                    found = FindControl<T>(activeControl, id);
                    if (found != null)
                    {
                        break;
                    }
                }
            }
        }
        return found;
    }
    #endregion

    #region 顯示訊息
    public void showAlert(string mesg)
    {
        // JavaScriptStringEncode escapes quotes and line breaks in mesg so that it cannot close
        // the single-quoted alert literal; the script runs once the page or partial update has
        // loaded.
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "ALERT", "alert('" + HttpUtility.JavaScriptStringEncode(mesg) + "');", true);
    }
    #endregion

    #region 設定子Grid的篩選條件
    private void SetClientFilter(string clientId)
    {
        // Clears the old parameter first, because each postback calls this again and a second
        // Client_ID parameter would otherwise be added to the collection.
        edsLINE_clientdoc_d.WhereParameters.Clear();
        edsLINE_clientdoc_d.WhereParameters.Add("Client_ID", TypeCode.String, clientId);
        // Entity SQL refers to the queried entity as "it", so this limits the detail data source
        // to the jobs of a single client.
        edsLINE_clientdoc_d.Where = "it.Client_ID = @Client_ID";
    }
    #endregion


    #region 頁面再次載入處理程式...
    protected void Page_Load(object sender, EventArgs e)
    {
        mainfunc mainlib = new mainfunc();
        cSYS_PROCDAT parSYS_PROCDAT = new cSYS_PROCDAT();

        if (!this.Page.IsPostBack)
        {
            // A result of 0 from CheckUserMenu for the logged-in user and the Sel menu key sends
            // the user back to the main page; Session["LoginUserId"] must be set, or ToString
            // throws.
            if (mainlib.CheckUserMenu(Session["LoginUserId"].ToString(), Request.QueryString["Sel"]) == 0)
            {
                Response.Redirect("MainPage.aspx?Sel=HQ_LineNotify2");
                return;
            }
            this.ASPxPageControl1.ActiveTabIndex = 0;
            //取出標題
            parSYS_PROCDAT = mainlib.GetProcText(mainlib.ISDBNULLT(Request.QueryString["Sel"]));
            // Uses the menu text as the panel header and falls back to the page name when
            // GetProcText returns empty text.
            if (parSYS_PROCDAT.PROC_TEXT.Length > 0)
            {
                ASPxRoundPanel1.HeaderText = String.Format("【{0}】", parSYS_PROCDAT.PROC_TEXT);
            }
            else
            {
                ASPxRoundPanel1.HeaderText = "HQ_LineNotify2";
            }
        }
        else
        {
            //加入巢狀Grid的OnDataBinding
            //找到主Grid控制項
            ASPxGridView ASPxGridView1 = this.FindControl<ASPxGridView>("ASPxGridView1"); //主Detail
            // On every postback, the nested grids are refiltered to the Client_ID of the master's
            // focused row and rebound, so that they show that client's rows and not whatever
            // filter they last had.
            if (ASPxGridView1 != null)
            {
                //取出這是那一個Main的Grid
                ASPxGridView ASPxGridView2 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView2");
                if (ASPxGridView2 != null)
                {
                    // GetRowValues reads Client_ID from FocusedRowIndex, which
                    // DetailRowExpandedChanged sets to the expanded row.
                    SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                    //執行子的Grid...
                    ASPxGridView2.DataBind();
                }
                ASPxGridView ASPxGridView3 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView3");
                if (ASPxGridView3 != null)
                {
                    sdsLineNotify.SelectParameters.Clear();
                    sdsLineNotify.SelectParameters.Add("Client_ID", ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                    // Runs the select at once with the new Client_ID before ASPxGridView3 binds.
                    sdsLineNotify.Select(DataSourceSelectArguments.Empty);
                    //執行子的Grid...
                    ASPxGridView3.DataBind();
                }
            }
        }
    }
    #endregion

    #region 在LOCK階段所有字鎖住不能異動
    /// <summary>
    /// 在LOCK階段所有字鎖住不能異動
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void ASPxGridView1_CellEditorInitialize(object sender, ASPxGridViewEditorEventArgs e)
    {
        String ColumnName = e.Column.FieldName;
        //新增時候才讓Secret可以輸入值
        ASPxGridView ASPxGridView1 = sender as ASPxGridView;
        // Client_ID and Client_Secret can be typed only while a new client row is being added.
        // When an existing row is edited, or the sender is not a grid, they are read-only and
        // shaded gray.
        if (ASPxGridView1 == null || !ASPxGridView1.IsNewRowEditing)
        {
            if (ColumnName == "Client_ID" || ColumnName == "Client_Secret")
            {
                e.Editor.ReadOnly = true;
                e.Editor.BackColor = System.Drawing.Color.LightGray;
            }
        }
        // The audit columns are locked in every mode, because RowInserting and RowUpdating
        // overwrite them on the server.
        if (ColumnName == "CREATE_ID" || ColumnName == "CREATE_DT")
        {
            e.Editor.ReadOnly = true;
            e.Editor.BackColor = System.Drawing.Color.LightGray;
        }
    }
    #endregion

    #region 變換資料列的顏色
    protected void ASPxGridView1_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
    {
    }
    #endregion

    protected void ASPxGridView1_InitNewRow(object sender, ASPxDataInitNewRowEventArgs e)
    {
        // Starts the text fields as empty strings rather than null, and fills the creator and time
        // for display only; RowInserting sets them again when the row is saved.
        e.NewValues["Client_ID"] = "";
        e.NewValues["Client_Secret"] = "";
        e.NewValues["Client_NAME"] = "";
        e.NewValues["REMARK"] = "";
        e.NewValues["CREATE_ID"] = Session["LoginUserName"].ToString();
        e.NewValues["CREATE_DT"] = System.DateTime.Now;
        ((ASPxGridView)sender).DetailRows.CollapseAllRows();
    }

    protected void ASPxGridView1_RowInserting(object sender, ASPxDataInsertingEventArgs e)
    {
        // Stamps the creator from Session["LoginUserName"] at save time, ignoring what the form
        // held.
        e.NewValues["CREATE_ID"] = Session["LoginUserName"].ToString();
        e.NewValues["CREATE_DT"] = System.DateTime.Now;
    }

    protected void ASPxGridView1_RowValidating(object sender, DevExpress.Web.Data.ASPxDataValidationEventArgs e)
    {
        mainfunc mainlib = new mainfunc();
        // isError and ErrorMessage collect every failed check, so the row error lists all missing
        // fields together. Each column's own message is recorded through AddError.
        bool isError = false;
        String ErrorMessage = string.Empty;

        ASPxGridView ASPxGridView1 = (ASPxGridView)sender;
        if (mainlib.ISDBNULLT(e.NewValues["Client_ID"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["Client_ID"], "請輸入 Client_ID");
            isError = true;
            ErrorMessage += " Client_ID";
        }
        if (mainlib.ISDBNULLT(e.NewValues["Client_Secret"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["Client_Secret"], "請輸入 Client_Secret");
            isError = true;
            ErrorMessage += " Client_Secret";
        }
        // The duplicate Client_ID lookup runs only when Client_NAME is filled in and the grid is
        // adding a new row, not when an existing row is edited.
        if (mainlib.ISDBNULLT(e.NewValues["Client_NAME"]).Length == 0)
        {
            AddError(e.Errors, ASPxGridView1.Columns["Client_NAME"], "請輸入 通報名稱");
            isError = true;
            ErrorMessage += " 通報名稱";
        }
        else
        {
            //檢查Client_ID不能重複
            if (ASPxGridView1.IsNewRowEditing)
            {
                using (NEWPMSEntities dbPMS = new NEWPMSEntities())
                {
                    try
                    {
                        var LINE_clientdoc = new LINE_clientdoc();
                        //SQL:SELECT LINE_clientdoc.MsgId, LINE_clientdoc.Client_ID, LINE_clientdoc.Client_Secret, LINE_clientdoc.Client_NAME, LINE_clientdoc.REMARK, LINE_clientdoc.CREATE_ID, LINE_clientdoc.CREATE_DT 
                        //FROM   NEWPMS.LINE_clientdoc LINE_clientdoc 
                        //WHERE LINE_clientdoc.Client_ID=@ClientId
                        LINE_clientdoc.Client_ID = mainlib.ISDBNULLT(e.NewValues["Client_ID"]);
                        // Matches on the exact Client_ID; if there are several matches, the loop
                        // keeps the values of the last one.
                        var query = dbPMS.LINE_clientdoc.Where(a => a.Client_ID == LINE_clientdoc.Client_ID);
                        foreach (var item in query)
                        {
                            LINE_clientdoc.Client_ID = mainlib.ISDBNULLT(item.Client_ID);
                            LINE_clientdoc.Client_Secret = mainlib.ISDBNULLT(item.Client_Secret);
                            LINE_clientdoc.Client_NAME = mainlib.ISDBNULLT(item.Client_NAME);
                            LINE_clientdoc.REMARK = mainlib.ISDBNULLT(item.REMARK);
                            LINE_clientdoc.CREATE_ID = mainlib.ISDBNULLT(item.CREATE_ID);
                            LINE_clientdoc.CREATE_DT = Convert.ToDateTime(item.CREATE_DT);
                        }

                        // A duplicate is reported only when the matched row's Client_Secret, read
                        // through ISDBNULLT, is non-empty. Any exception in this lookup is
                        // swallowed by the catch below, and the row then passes without a
                        // duplicate error.
                        if (LINE_clientdoc.Client_Secret.Length > 0)
                        {
                            //如果Client_ID重覆
                            AddError(e.Errors, ASPxGridView1.Columns["Client_ID"], String.Format("Client_ID {0} 已經存在", e.NewValues["Client_ID"].ToString()));
                            isError = true;
                            ErrorMessage += String.Format(" Client_ID {0} 已經存在", e.NewValues["Client_ID"].ToString());
                        }
                    }
                    catch (Exception ex) { ex.ToString(); }
                }
            }
        }
        if (isError)
        {
            if (ErrorMessage.Length > 0)
            {
                // Worked example: with Client_ID and 通報名稱 both missing, ErrorMessage is "
                // Client_ID 通報名稱". It becomes "(請輸入 Client_ID 通報名稱 )", and the row error for a new
                // row reads "新增錯誤(請輸入 Client_ID 通報名稱 )". A duplicate message is wrapped the same
                // way.
                ErrorMessage = String.Format("(請輸入{0} )", ErrorMessage);
            }
            if (ASPxGridView1.IsNewRowEditing)
            {
                e.RowError = String.Format("新增錯誤{0}", ErrorMessage);
            }
            else
            {
                e.RowError = String.Format("修改錯誤{0}", ErrorMessage);
            }
        }
    }

    /// <summary>
    /// Keeps the first message recorded for a column; later messages for the same column are
    /// dropped, not merged.
    /// </summary>
    private void AddError(System.Collections.Generic.Dictionary<GridViewColumn, string> errors, GridViewColumn column, string errorText)
    {
        if (errors.ContainsKey(column))
        {
            return;
        }
        errors[column] = errorText;
    }

    protected void ASPxGridView1_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
    {
        // Also overwrites CREATE_ID and CREATE_DT on every edit, so after an update these columns
        // hold the last editor and the time of the edit.
        e.NewValues["CREATE_ID"] = Session["LoginUserName"].ToString();
        e.NewValues["CREATE_DT"] = System.DateTime.Now;
    }

    #region 變換標題列的顏色
    protected void ASPxGridView1_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        // Only data rows get the hover handlers; header, footer and detail rows are left alone.
        if (e.RowType != GridViewRowType.Data) return;
        // Saves the row's current background in the page-global JavaScript variable defcolor,
        // which onmouseout restores. Moving directly between rows therefore depends on onmouseout
        // firing before the next onmouseover.
        e.Row.Attributes.Add("onmouseover", "defcolor=this.style.backgroundColor;this.style.backgroundColor='#FFBB33';");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=defcolor;");
    }
    #endregion

    /// <summary>
    /// Collapses all detail rows before a master row enters edit mode.
    /// </summary>
    protected void ASPxGridView1_StartRowEditing(object sender, ASPxStartRowEditingEventArgs e)
    {
        ((ASPxGridView)sender).DetailRows.CollapseAllRows();
    }

    protected void ASPxGridView2_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        if (e.RowType != GridViewRowType.Data) return;
        e.Row.Attributes.Add("onmouseover", "defcolor=this.style.backgroundColor;this.style.backgroundColor='#FFBB33';");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=defcolor;");
    }


    /// <summary>
    /// Adds the job selected in ASPxComboBox3 to the client in the master grid's focused row. It
    /// does nothing if no job is chosen or the job is already linked, and otherwise saves a new
    /// LINE_clientdoc_d row. Each exit path rebinds ASPxGridView2 with the client filter, so the
    /// detail grid still shows that client's jobs after the postback.
    /// </summary>
    protected void ASPxComboBox3_ButtonClick(object source, ButtonEditClickEventArgs e)
    {
        using (NEWPMSEntities dbPMS = new NEWPMSEntities())
        {
            mainfunc mainlib = new mainfunc();
            LINE_clientdoc_d LINE_clientdoc_d = new LINE_clientdoc_d();
            cSYS_PROCDAT cSYS_PROCDAT = new cSYS_PROCDAT();

            ASPxGridView ASPxGridView1 = this.FindControl<ASPxGridView>("ASPxGridView1");
            ASPxGridView ASPxGridView2 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView2"); //從Detail

            try
            {
                ASPxComboBox CmbProcName = this.FindControl<ASPxComboBox>("ASPxComboBox3");
                // An empty combo box text means no job was picked; the grid is refreshed and the
                // user is asked to choose one.
                if (CmbProcName.Text.Length == 0)
                {
                    if (ASPxGridView2 != null)
                    {
                        SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                        //執行子的Grid...
                        ASPxGridView2.DataBind();
                    }
                    showAlert("請先選取作業名稱");
                    return;
                }
                // LINE_clientdoc_dF only carries the query keys and receives the last matching
                // row; it is never saved.
                var LINE_clientdoc_dF = new LINE_clientdoc_d();
                LINE_clientdoc_dF.MsgId = "";
                LINE_clientdoc_dF.Client_ID = ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString();
                LINE_clientdoc_dF.PROC_NAME = CmbProcName.Text;
                LINE_clientdoc_dF.PROC_TEXT = "";
                LINE_clientdoc_dF.PROC_GROUP = "";
                LINE_clientdoc_dF.CREATE_ID = "";
                LINE_clientdoc_dF.CREATE_DT = System.DateTime.Now;

                int iCnt = 0;
                //SQL:SELECT LINE_clientdoc_d.MsgId, LINE_clientdoc_d.Client_ID, LINE_clientdoc_d.PROC_NAME, LINE_clientdoc_d.PROC_TEXT, LINE_clientdoc_d.PROC_GROUP, LINE_clientdoc_d.CREATE_ID, LINE_clientdoc_d.CREATE_DT 
                //FROM   NEWPMS.LINE_clientdoc_d LINE_clientdoc_d 
                //where LINE_clientdoc_d.Client_ID=@ClientId and LINE_clientdoc_d.PROC_NAME=@Procname
                var query = dbPMS.LINE_clientdoc_d.Where(a => a.Client_ID == LINE_clientdoc_dF.Client_ID);
                // Both filters are combined, so a match requires the same Client_ID and the same
                // PROC_NAME; iCnt counts the matches.
                query = query.Where(a => a.PROC_NAME == LINE_clientdoc_dF.PROC_NAME);
                foreach (var item in query)
                {
                    LINE_clientdoc_dF.MsgId = mainlib.ISDBNULLT(item.MsgId);
                    LINE_clientdoc_dF.Client_ID = mainlib.ISDBNULLT(item.Client_ID);
                    LINE_clientdoc_dF.PROC_NAME = mainlib.ISDBNULLT(item.PROC_NAME);
                    LINE_clientdoc_dF.PROC_TEXT = mainlib.ISDBNULLT(item.PROC_TEXT);
                    LINE_clientdoc_dF.PROC_GROUP = mainlib.ISDBNULLT(item.PROC_GROUP);
                    LINE_clientdoc_dF.CREATE_ID = mainlib.ISDBNULLT(item.CREATE_ID);
                    LINE_clientdoc_dF.CREATE_DT = Convert.ToDateTime(item.CREATE_DT);
                    iCnt++;
                }

                // Any existing match blocks the insert, which keeps each job at most once per
                // client.
                if (iCnt > 0)
                {
                    if (ASPxGridView2 != null)
                    {
                        SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                        //執行子的Grid...
                        ASPxGridView2.DataBind();
                    }
                    showAlert(String.Format("作業已存在 ({0})", LINE_clientdoc_dF.PROC_NAME));
                    return;
                }
                //取得新ID資料............
                LINE_clientdoc_d.MsgId = mainlib.GetNewID();
                LINE_clientdoc_d.Client_ID = ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString();
                LINE_clientdoc_d.PROC_NAME = CmbProcName.Text;

                cSYS_PROCDAT = mainlib.GetProcText(CmbProcName.Text);
                LINE_clientdoc_d.PROC_TEXT = cSYS_PROCDAT.PROC_TEXT;
                LINE_clientdoc_d.PROC_GROUP = "";
                LINE_clientdoc_d.CREATE_ID = Session["LoginUserName"].ToString();
                LINE_clientdoc_d.CREATE_DT = System.DateTime.Now;

                dbPMS.AddToLINE_clientdoc_d(LINE_clientdoc_d);
                // The row is written before the grid is rebound, so the new job appears in the
                // refreshed list.
                dbPMS.SaveChanges();
                if (ASPxGridView2 != null)
                {
                    SetClientFilter(LINE_clientdoc_d.Client_ID);
                    //執行子的Grid...
                    ASPxGridView2.DataBind();
                }
                showAlert("新增成功");
            }
            catch (Exception ex) { showAlert(String.Format("新增失敗({0})", ex.ToString())); }
        }
    }

    protected void ASPxGridView1_DetailRowExpandedChanged(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewDetailRowEventArgs e)
    {
        ASPxGridView ASPxGridView1 = (ASPxGridView)sender;
        if (ASPxGridView1 != null)
        {
            // Moves the focus to the row whose detail was opened or closed. Page_Load and the
            // other handlers take the current Client_ID from the focused row, so this line ties
            // them to the client being viewed.
            ASPxGridView1.FocusedRowIndex = e.VisibleIndex;
            //取出這是那一個Main的Grid
            ASPxGridView ASPxGridView2 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView2");
            if (ASPxGridView2 != null)
            {
                SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                //執行子的Grid...
                ASPxGridView2.DataBind();
            }
            ASPxGridView ASPxGridView3 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView3");
            if (ASPxGridView3 != null)
            {
                sdsLineNotify.SelectParameters.Clear();
                sdsLineNotify.SelectParameters.Add("Client_ID", ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                sdsLineNotify.Select(DataSourceSelectArguments.Empty);
                //執行子的Grid...
                ASPxGridView3.DataBind();
            }
            ASPxPageControl ASPxPageControl2 = FindControl<ASPxPageControl>(ASPxGridView1, "ASPxPageControl2");
            if (ASPxPageControl2 != null)
            {
                // Opens the nested tab control on its first tab each time a detail row is expanded
                // or collapsed.
                ASPxPageControl2.ActiveTabIndex = 0;
            }
        }
    }
    protected void ASPxGridView2_CellEditorInitialize(object sender, ASPxGridViewEditorEventArgs e)
    {
        String ColumnName = e.Column.FieldName;
        //修改時候才讓作業欄位不能輸入值
        ASPxGridView ASPxGridView2 = sender as ASPxGridView;
        // When an existing job is edited, only the remaining fields, such as PROC_GROUP, can be
        // changed; the job identity and audit columns are locked.
        if (ASPxGridView2 == null || !ASPxGridView2.IsNewRowEditing)
        {
            if (ColumnName == "PROC_NAME" || ColumnName == "PROC_TEXT" || ColumnName == "CREATE_ID" || ColumnName == "CREATE_DT")
            {
                e.Editor.ReadOnly = true;
                e.Editor.BackColor = System.Drawing.Color.LightGray;
            }
        }
    }
    protected void ASPxGridView2_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
    {
        mainfunc mainlib = new mainfunc();
        ASPxGridView ASPxGridView2 = sender as ASPxGridView;
        if (ASPxGridView2 != null)
        {
            // PROC_GROUP stores a comma-separated list of check box values, and this mirrors it
            // onto ASPxCheckBoxList1 as each PROC_GROUP cell is rendered.
            if (e.DataColumn.FieldName == "PROC_GROUP")
            {
                if (mainlib.ISDBNULLT(e.CellValue).Trim().Length > 0)
                {
                    //取出主畫面欄位內容,設定gdv子Grid的欄位選單
                    ASPxCheckBoxList ASPxCheckBoxList1 = FindControl<ASPxCheckBoxList>(ASPxGridView2, "ASPxCheckBoxList1");
                    if (ASPxCheckBoxList1 != null && ASPxCheckBoxList1.Items.Count > 0)
                    {
                        // Clears every selection first so that values from a previously rendered
                        // row do not remain checked.
                        for (int i = 0; i < ASPxCheckBoxList1.Items.Count; i++)
                        {
                            ASPxCheckBoxList1.Items[i].Selected = false;
                        }
                        for (int i = 0; i < ASPxCheckBoxList1.Items.Count; i++)
                        {
                            //取出DB內容
                            string[] str = e.CellValue.ToString().Split(',');
                            foreach (String item in str)
                            {
                                if (item.Equals(ASPxCheckBoxList1.Items[i].Value))
                                {
                                    ASPxCheckBoxList1.Items[i].Selected = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    //取出主畫面欄位內容,設定gdv子Grid的欄位選單
                    ASPxCheckBoxList ASPxCheckBoxList1 = FindControl<ASPxCheckBoxList>(ASPxGridView2, "ASPxCheckBoxList1");
                    // An empty or whitespace-only PROC_GROUP leaves every box unchecked.
                    if (ASPxCheckBoxList1 != null && ASPxCheckBoxList1.Items.Count > 0)
                    {
                        for (int i = 0; i < ASPxCheckBoxList1.Items.Count; i++)
                        {
                            ASPxCheckBoxList1.Items[i].Selected = false;
                        }
                    }
                }
            }
        }
    }

    protected void ASPxGridView2_RowUpdating(object sender, ASPxDataUpdatingEventArgs e)
    {
        ASPxGridView ASPxGridView2 = sender as ASPxGridView;
        GridViewDataColumn col = (GridViewDataColumn)ASPxGridView2.Columns["PROC_GROUP"]; 
        // Reads the check box list from the PROC_GROUP cell template of the row being edited, not
        // from the rendered rows.
        ASPxCheckBoxList ASPxCheckBoxList1 = ASPxGridView2.FindEditRowCellTemplateControl(col, "ASPxCheckBoxList1") as ASPxCheckBoxList;
        if (ASPxCheckBoxList1.Items.Count > 0)
        {
            String PROC_GROUP = string.Empty;
            for (int i = 0; i < ASPxCheckBoxList1.Items.Count; i++)
            {
                if (ASPxCheckBoxList1.Items[i].Selected)
                {
                    // Builds the stored form with a comma after each value; for example, selecting
                    // "A" and "B" gives "A,B,". The split in ASPxGridView2_HtmlDataCellPrepared
                    // reads this format back.
                    PROC_GROUP += String.Format("{0},", ASPxCheckBoxList1.Items[i].Value);
                }
            }
            // When no box is checked, NewValues["PROC_GROUP"] is left as the grid submitted it, so
            // unchecking every box does not clear the stored value here.
            if (PROC_GROUP.Length > 0)
            {
                e.NewValues["PROC_GROUP"] = PROC_GROUP;
            }
        }
    }

    protected void ASPxGridView1_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
    {
        using (NEWPMSEntities dbPMS = new NEWPMSEntities())
        {
            mainfunc mainlib = new mainfunc();

            try
            {
                ((ASPxGridView)sender).DetailRows.CollapseAllRows();
                //先檢查通報服務底下是否還有作業
                var LINE_clientdoc_dF = new LINE_clientdoc_d();
                LINE_clientdoc_dF.MsgId = "";
                // Reads the client key from the deleted row's keys, not from the focused row.
                LINE_clientdoc_dF.Client_ID = e.Keys["Client_ID"].ToString();
                LINE_clientdoc_dF.PROC_NAME = "";
                LINE_clientdoc_dF.PROC_TEXT = "";
                LINE_clientdoc_dF.PROC_GROUP = "";
                LINE_clientdoc_dF.CREATE_ID = "";
                LINE_clientdoc_dF.CREATE_DT = System.DateTime.Now;

                int iCnt = 0;
                //SQL:SELECT LINE_clientdoc_d.MsgId, LINE_clientdoc_d.Client_ID, LINE_clientdoc_d.PROC_NAME, LINE_clientdoc_d.PROC_TEXT, LINE_clientdoc_d.PROC_GROUP, LINE_clientdoc_d.CREATE_ID, LINE_clientdoc_d.CREATE_DT 
                //FROM   NEWPMS.LINE_clientdoc_d LINE_clientdoc_d 
                //where LINE_clientdoc_d.Client_ID=@ClientId 
                var query = dbPMS.LINE_clientdoc_d.Where(a => a.Client_ID == LINE_clientdoc_dF.Client_ID);
                foreach (var item in query)
                {
                    LINE_clientdoc_dF.MsgId = mainlib.ISDBNULLT(item.MsgId);
                    LINE_clientdoc_dF.Client_ID = mainlib.ISDBNULLT(item.Client_ID);
                    LINE_clientdoc_dF.PROC_NAME = mainlib.ISDBNULLT(item.PROC_NAME);
                    LINE_clientdoc_dF.PROC_TEXT = mainlib.ISDBNULLT(item.PROC_TEXT);
                    LINE_clientdoc_dF.PROC_GROUP = mainlib.ISDBNULLT(item.PROC_GROUP);
                    LINE_clientdoc_dF.CREATE_ID = mainlib.ISDBNULLT(item.CREATE_ID);
                    LINE_clientdoc_dF.CREATE_DT = Convert.ToDateTime(item.CREATE_DT);
                    iCnt++;
                }

                // A client that still has any job row cannot be deleted. The delete is cancelled,
                // and the reason is sent to the client side through the cpUpdatedMessage custom
                // property.
                if (iCnt > 0)
                {
                    e.Cancel = true;
                    ((ASPxGridView)sender).JSProperties["cpUpdatedMessage"] = "通報服務底下還有其它作業，請先刪除作業。";
                    return;
                }

                ((ASPxGridView)sender).JSProperties["cpUpdatedMessage"] = "刪除成功。";
            }
            catch (Exception ex) { ((ASPxGridView)sender).JSProperties["cpUpdatedMessage"] = String.Format("刪除失敗({0})", ex.ToString()); }
        }
    }

    protected void ASPxGridView2_RowUpdated(object sender, ASPxDataUpdatedEventArgs e)
    {
        //找到主Grid控制項
        ASPxGridView ASPxGridView1 = this.FindControl<ASPxGridView>("ASPxGridView1"); //主Detail
        if (ASPxGridView1 != null)
        {
            //取出這是那一個Main的Grid
            ASPxGridView ASPxGridView2 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView2");
            if (ASPxGridView2 != null)
            {
                // After a job is updated, the client filter is applied again before rebinding so
                // the detail grid keeps showing the focused client's jobs.
                SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                //執行子的Grid...
                ASPxGridView2.DataBind();
            }
        }
    }

    protected void ASPxGridView2_RowDeleted(object sender, ASPxDataDeletedEventArgs e)
    {
        //找到主Grid控制項
        ASPxGridView ASPxGridView1 = this.FindControl<ASPxGridView>("ASPxGridView1"); //主Detail
        if (ASPxGridView1 != null)
        {
            //取出這是那一個Main的Grid
            ASPxGridView ASPxGridView2 = FindControl<ASPxGridView>(ASPxGridView1, "ASPxGridView2");
            if (ASPxGridView2 != null)
            {
                // After a job is deleted, the detail grid is refiltered and rebound the same way.
                SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
                //執行子的Grid...
                ASPxGridView2.DataBind();
            }
        }
    }

    protected void ASPxGridView2_StartRowEditing(object sender, ASPxStartRowEditingEventArgs e)
    {
        ASPxGridView ASPxGridView2 = sender as ASPxGridView;
        //找到主Grid控制項
        ASPxGridView ASPxGridView1 = this.FindControl<ASPxGridView>("ASPxGridView1"); //主Detail
        // Filters the jobs by the master's focused row before edit mode starts; this relies on
        // ASPxGridView1 being found on the page.
        SetClientFilter(ASPxGridView1.GetRowValues(ASPxGridView1.FocusedRowIndex, "Client_ID").ToString());
        //執行子的Grid...
        ASPxGridView2.DataBind();
    }

    #region 變換標題列的顏色
    protected void ASPxGridView3_HtmlRowCreated(object sender, ASPxGridViewTableRowEventArgs e)
    {
        // Gives the ASPxGridView3 data rows the same hover highlight as the other two grids,
        // sharing the same defcolor variable.
        if (e.RowType != GridViewRowType.Data) return;
        e.Row.Attributes.Add("onmouseover", "defcolor=this.style.backgroundColor;this.style.backgroundColor='#FFBB33';");
        e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=defcolor;");
    }
    #endregion
}
