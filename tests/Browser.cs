/*
 * One HttpClient carries the login session from Login into every Post, because its default handler
 * keeps cookies and follows redirects. Each response is kept in Response and its body in Page.
 * Post builds its form from that last Page, and Row searches it, so a test must load a page before
 * posting from it or looking up a row. Sql opens a new MySQL connection for each call and returns
 * the first column of the first row.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;

// 以 HTTP 如瀏覽器一樣操作頁面，並直接讀寫 NEWPMS
public class Browser
{
    private readonly HttpClient client = new() { BaseAddress = new Uri(Environment.GetEnvironmentVariable("HQ_URL") ?? "http://127.0.0.1:8080/") };
    public string Page = "";
    public HttpResponseMessage Response;

    public string Login(string id) => Read(client.GetAsync($"Login.ashx?id={id}&name=%E6%B8%AC%E8%A9%A6%E5%93%A1").Result);

    // 送出頁面上的 input (核取方塊只送勾選的)，再以 fields 覆寫
    public string Post(string target, string argument = "", params (string, string)[] fields)
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Page, "<input [^>]*>"))
        {
            var attrs = Regex.Matches(input.Value, "(\\w+)=\"([^\"]*)\"").ToDictionary(a => a.Groups[1].Value, a => WebUtility.HtmlDecode(a.Groups[2].Value));
            // For example, an unchecked checkbox is not sent, and an input with no value attribute
            // is sent as an empty string.
            if (attrs.ContainsKey("name") && (attrs["type"] != "checkbox" || attrs.ContainsKey("checked"))) form[attrs["name"]] = attrs.GetValueOrDefault("value", "");
        }
        form["__EVENTTARGET"] = target;
        form["__EVENTARGUMENT"] = argument;
        foreach (var (name, value) in fields) form[name] = value;
        return Read(client.PostAsync("HQ_LineNotify2.aspx?Sel=HQ_LineNotify2", new FormUrlEncodedContent(form)).Result);
    }

    private string Read(HttpResponseMessage response)
    {
        Response = response;
        return Page = response.Content.ReadAsStringAsync().Result;
    }

    // 含此欄位值的那一列的 visible index
    public int Row(string cellText) => int.Parse(Regex.Match(Page, $@"Delete\|(\d+)&#39;\)"">刪除</a> </td><td>{cellText}</td>").Groups[1].Value);

    public static object Sql(string sql)
    {
        using var conn = new MySqlConnection("Server=localhost;Database=NEWPMS;User ID=newpms;Password=newpms");
        conn.Open();
        return new MySqlCommand(sql, conn).ExecuteScalar();
    }
}
