/*
 * xUnit builds a new PageTests for every test, so the constructor removes all test- rows from the
 * three LINE tables before each one. A test then seeds rows with Open or Sql, posts commands such
 * as New, Edit|n or Expand|n with a control's UniqueID as the event target, and checks both the
 * returned HTML and the stored rows.
 */
using Xunit;
using static Browser;

// 每個作業一個測試，經由 ./run.sh test 啟動的網站；測試資料都以 test- 開頭
public class PageTests
{
    /// <summary>
    /// These are UniqueIDs as the grid stub builds them: controls in the detail template sit under
    /// its DXDetail container.
    /// </summary>
    private const string Grid1 = "ASPxGridView1", Combo = "ASPxGridView1$DXDetail$ASPxComboBox3", Grid2 = "ASPxGridView1$DXDetail$ASPxGridView2";
    private readonly Browser b = new Browser();

    public PageTests()
    {
        Sql("DELETE FROM LINE_clientdoc WHERE Client_ID LIKE 'test-%'; DELETE FROM LINE_clientdoc_d WHERE Client_ID LIKE 'test-%'; DELETE FROM LINE_notify WHERE Client_ID LIKE 'test-%'");
    }

    // 一個通報服務與其作業，再以 admin 開啟頁面
    private void Open(string id, string proc = null)
    {
        // The creator and date are fixed so that a test can tell a re-stamped row from one left
        // alone.
        Sql($"INSERT INTO LINE_clientdoc VALUES ('{id}', 'secret', 'name', '', 'someone', '2026-01-02 03:04:05')");
        if (proc != null) Sql($"INSERT INTO LINE_clientdoc_d VALUES ('{id}', '{id}', '{proc}', 'x', '', 'someone', '2026-01-02')");
        b.Login("admin");
    }

    /// <summary>
    /// This gives the posted name of a grid editor: Field("REMARK", "x") posts x under
    /// ASPxGridView1$DXEdit_REMARK.
    /// </summary>
    private static (string, string) Field(string name, string value) => (Grid1 + "$DXEdit_" + name, value);

    /// <summary>
    /// MySQL returns COUNT(*) as a 64-bit integer, hence the cast to long.
    /// </summary>
    private static long Count(string where) => (long)Sql("SELECT COUNT(*) FROM " + where);

    [Fact]
    public void OpenSignedInShowsTitle()
    {
        b.Login("admin");
        Assert.Contains("【LINE 通報設定】", b.Page);
    }

    [Fact]
    public void OpenWithoutRightRedirectsToMainPage()
    {
        b.Login("nobody");
        // The redirect is followed, so the final request URI shows where the page sent the user.
        Assert.EndsWith("/MainPage.aspx?Sel=HQ_LineNotify2", b.Response.RequestMessage.RequestUri.ToString());
    }

    [Fact]
    public void ListShowsClientsWithHoverAttributes()
    {
        Open("test-list");
        Assert.Matches("<tr onmouseover=\"[^\"]*#FFBB33[^>]*>.*<td>test-list</td><td>secret</td>", b.Page);
    }

    [Fact]
    public void AddStoresStampedClientAndRejectsEmptyOrExistingId()
    {
        Open("test-old");
        // In a new row, the creator editor comes prefilled and read-only.
        Assert.Contains("value=\"測試員\" readonly=\"ReadOnly\" name=\"ASPxGridView1$DXEdit_CREATE_ID\"", b.Post(Grid1, "New"));
        Assert.Contains("新增錯誤(請輸入 Client_ID Client_Secret 通報名稱 )", b.Post(Grid1, "Update"));
        Assert.Contains("Client_ID test-old 已經存在", b.Post(Grid1, "Update", Field("Client_ID", "test-old"), Field("Client_Secret", "s"), Field("Client_NAME", "n")));
        b.Post(Grid1, "Update", Field("Client_ID", "test-new"), Field("Client_Secret", "s"), Field("Client_NAME", "n"));
        Assert.Equal(1, Count("LINE_clientdoc WHERE Client_ID = 'test-new' AND CREATE_ID = '測試員' AND CREATE_DT > NOW() - INTERVAL 1 MINUTE"));
        // Two rows means neither rejected Update inserted anything.
        Assert.Equal(2, Count("LINE_clientdoc WHERE Client_ID LIKE 'test-%'"));
    }

    [Fact]
    public void EditStoresNameAndRemarkAndRejectsEmptyName()
    {
        Open("test-edit");
        b.Post(Grid1, "Edit|" + b.Row("test-edit"));
        // Split yields one piece more than there are matches, so this expects exactly four
        // occurrences of readonly.
        Assert.Equal(4, b.Page.Split("readonly").Length - 1);
        Assert.Contains("修改錯誤(請輸入 通報名稱 )", b.Post(Grid1, "Update", Field("Client_NAME", "")));
        // Client_Secret is posted changed but must stay secret, because for a read-only editor the
        // grid stub takes the stored value.
        b.Post(Grid1, "Update", Field("Client_NAME", "新名稱"), Field("REMARK", "備註"), Field("Client_Secret", "changed"));
        Assert.Equal(1, Count("LINE_clientdoc WHERE Client_NAME = '新名稱' AND REMARK = '備註' AND Client_Secret = 'secret' AND CREATE_ID = '測試員'"));
    }

    [Fact]
    public void DeleteRemovesClientOnlyWithoutProcedures()
    {
        Open("test-busy", "HQ_Order");
        Open("test-free");
        b.Post(Grid1, "Expand|" + b.Row("test-free"));
        Assert.Contains("\"通報服務底下還有其它作業，請先刪除作業。\"", b.Post(Grid1, "Delete|" + b.Row("test-busy")));
        b.Post(Grid1, "Expand|" + b.Row("test-busy"));
        Assert.Contains("\"刪除成功。\"", b.Post(Grid1, "Delete|" + b.Row("test-free")));
        // GROUP_CONCAT over the remaining test rows must give only test-busy.
        Assert.Equal("test-busy", Sql("SELECT GROUP_CONCAT(Client_ID) FROM LINE_clientdoc WHERE Client_ID LIKE 'test-%'"));
    }

    [Fact]
    public void DetailShowsOnlyTheOpenedClientsProceduresAndGroups()
    {
        Open("test-a", "HQ_Order");
        Open("test-b", "HQ_Stock");
        Sql("INSERT INTO LINE_notify VALUES ('test-ga', 'test-a', 'GA', NOW()), ('test-gb', 'test-b', 'GB', NOW())");
        foreach (var (client, proc, group, other) in new[] { ("a", "HQ_Order", "GA", "GB"), ("b", "HQ_Stock", "GB", "GA") })
        {
            b.Post(Grid1, "Expand|" + b.Row("test-" + client));
            // The page must hold exactly one procedure row, the opened client's.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(b.Page, "</a> </td><td>HQ_"));
            Assert.Contains($"<td>{proc}</td>", b.Page);
            // Argument 1 makes the detail's page control show its tab with index 1, where the
            // groups are checked.
            b.Post("ASPxGridView1$DXDetail$ASPxPageControl2", "1");
            Assert.Contains($"<td>{group}</td>", b.Page);
            Assert.DoesNotContain($"<td>{other}</td>", b.Page);
        }
    }

    [Fact]
    public void ComboButtonAddsProcedureOnce()
    {
        Open("test-add");
        b.Post(Grid1, "Expand|" + b.Row("test-add"));
        // The combo is its own event target, and an empty selection must only raise an alert.
        Assert.Contains("alert('請先選取作業名稱')", b.Post(Combo, "", (Combo, "")));
        Assert.Contains("alert('新增成功')", b.Post(Combo, "", (Combo, "HQ_Order")));
        Assert.Contains("<td>HQ_Order</td><td>訂單管理</td>", b.Page);
        Assert.Contains("alert('作業已存在 (HQ_Order)')", b.Post(Combo, "", (Combo, "HQ_Order")));
        // There must be one row after the repeated add was refused, stamped with the tester and a
        // non-empty MsgId.
        Assert.Equal(1, Count("LINE_clientdoc_d WHERE Client_ID = 'test-add' AND PROC_TEXT = '訂單管理' AND CREATE_ID = '測試員' AND MsgId <> ''"));
    }

    [Fact]
    public void EditProcedureStoresCheckedGroups()
    {
        // test-g2 is one second newer. The test expects test-g1 at checkbox index 0 and test-g2 at
        // index 1, and test-gx, which belongs to another client, not listed at all.
        Sql("INSERT INTO LINE_notify VALUES ('test-g1', 'test-grp', 'G1', NOW()), ('test-g2', 'test-grp', 'G2', NOW() + INTERVAL 1 SECOND), ('test-gx', 'test-x', 'GX', NOW())");
        Open("test-grp", "HQ_Order");
        // PROC_GROUP holds group ids, each followed by a comma.
        Sql("UPDATE LINE_clientdoc_d SET PROC_GROUP = 'test-g1,' WHERE Client_ID = 'test-grp'");
        b.Post(Grid1, "Expand|" + b.Row("test-grp"));
        b.Post(Grid2, "Edit|0");
        string list = Grid2 + "$DXEdit_PROC_GROUP$ASPxCheckBoxList1$";
        Assert.Contains($"name=\"{list}0\" checked=\"checked\" value=\"test-g1\"", b.Page);
        Assert.Contains($"name=\"{list}1\" value=\"test-g2\"", b.Page);
        Assert.DoesNotContain("\"test-gx\"", b.Page);
        Assert.Equal(4, b.Page.Split("readonly").Length - 1);
        // Both boxes are posted as checked, and the PROC_TEXT change must be ignored because that
        // editor is read-only.
        b.Post(Grid2, "Update", (list + "0", "test-g1"), (list + "1", "test-g2"), (Grid2 + "$DXEdit_PROC_TEXT", "changed"));
        // Unlike a client edit, saving a procedure keeps its creator and date.
        Assert.Equal(1, Count("LINE_clientdoc_d WHERE PROC_GROUP = 'test-g1,test-g2,' AND PROC_TEXT = 'x' AND CREATE_ID = 'someone' AND CREATE_DT = '2026-01-02'"));
    }

    [Fact]
    public void DeleteProcedureKeepsDetailOpenThenClientCanGo()
    {
        Open("test-del", "HQ_Order");
        b.Post(Grid1, "Expand|" + b.Row("test-del"));
        b.Post(Grid2, "Delete|0");
        // The nested grid's ClientID still in the page shows the detail stayed open after the
        // delete.
        Assert.Contains("id=\"ASPxGridView1_DXDetail_ASPxGridView2\"", b.Page);
        Assert.DoesNotContain("<td>HQ_Order</td>", b.Page);
        Assert.Equal(0, Count("LINE_clientdoc_d WHERE Client_ID = 'test-del'"));
        // With its last procedure gone, the client delete now succeeds.
        Assert.Contains("刪除成功。", b.Post(Grid1, "Delete|" + b.Row("test-del")));
    }
}
