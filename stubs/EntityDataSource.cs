// 替身 (stand-in)：System.Web.Entity 的 EntityDataSource (Mono 沒有)，依此頁寫成，以 ADO.NET 讀寫 EntitySetName 資料表。
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace System.Web.UI.WebControls;

public class EntityDataSource : DataSourceControl
{
    public string ConnectionString { get; set; }
    public string EntitySetName { get; set; }
    public bool EnableInsert { get; set; }
    public bool EnableUpdate { get; set; }
    public bool EnableDelete { get; set; }
    public ParameterCollection WhereParameters { get; } = new ParameterCollection();

    public string Where
    {
        get { return (string)ViewState["Where"] ?? ""; }
        set { ViewState["Where"] = value; }
    }

    protected override void TrackViewState()
    {
        base.TrackViewState();
        ((IStateManager)WhereParameters).TrackViewState();
    }

    protected override object SaveViewState()
    {
        return new Pair(base.SaveViewState(), ((IStateManager)WhereParameters).SaveViewState());
    }

    protected override void LoadViewState(object savedState)
    {
        base.LoadViewState(((Pair)savedState).First);
        ((IStateManager)WhereParameters).LoadViewState(((Pair)savedState).Second);
    }

    protected override DataSourceView GetView(string viewName)
    {
        return new EntityDataSourceView(this);
    }

    // sql 的 {0} 為資料表，{1} 欄位、{2} 參數、{3} 欄位 = 參數 (取自 values)，{4} 鍵值條件 (取自 keys)
    internal int Execute(string sql, IDictionary values, IDictionary keys, DataTable result = null)
    {
        // Expects ConnectionString in the form name=X and looks up X, with its provider, in the
        // configuration file. The real control also accepts a full Entity Framework connection
        // string and reads model metadata from it.
        ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionString.Substring("name=".Length)];
        using (DbConnection conn = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
        {
            conn.ConnectionString = settings.ConnectionString;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            string[] names = values.Keys.Cast<string>().ToArray();
            cmd.CommandText = String.Format(sql, EntitySetName, String.Join(", ", names), String.Join(", ", names.Select(k => "@" + k)),
                String.Join(", ", names.Select(k => k + " = @" + k)), String.Join(" AND ", keys.Keys.Cast<string>().Select(k => k + " = @key_" + k)));
            foreach (DictionaryEntry entry in values)
            {
                AddParameter(cmd, "@" + entry.Key, entry.Value);
            }
            foreach (DictionaryEntry entry in keys)
            {
                AddParameter(cmd, "@key_" + entry.Key, entry.Value);
            }
            if (result == null)
            {
                return cmd.ExecuteNonQuery();
            }
            result.Load(cmd.ExecuteReader());
            return result.Rows.Count;
        }
    }

    private static void AddParameter(DbCommand cmd, string name, object value)
    {
        DbParameter parameter = cmd.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value ?? DBNull.Value;
        cmd.Parameters.Add(parameter);
    }
}

internal class EntityDataSourceView : DataSourceView
{
    private EntityDataSource owner;

    public EntityDataSourceView(EntityDataSource owner) : base(owner, "")
    {
        this.owner = owner;
    }

    protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
    {
        DataTable table = new DataTable();
        // The Where text runs as plain SQL once every "it." prefix is removed, and the select
        // arguments for sorting and paging are ignored. The real control parses Entity SQL against
        // the model.
        string where = owner.Where.Length > 0 ? " WHERE " + owner.Where.Replace("it.", "") : "";
        owner.Execute("SELECT * FROM {0}" + where, owner.WhereParameters.GetValues(HttpContext.Current, owner), new OrderedDictionary(), table);
        return table.DefaultView;
    }

    protected override int ExecuteInsert(IDictionary values)
    {
        return owner.EnableInsert ? owner.Execute("INSERT INTO {0} ({1}) VALUES ({2})", values, new OrderedDictionary()) : throw new NotSupportedException();
    }

    protected override int ExecuteUpdate(IDictionary keys, IDictionary values, IDictionary oldValues)
    {
        return owner.EnableUpdate ? owner.Execute("UPDATE {0} SET {3} WHERE {4}", values, keys) : throw new NotSupportedException();
    }

    protected override int ExecuteDelete(IDictionary keys, IDictionary oldValues)
    {
        return owner.EnableDelete ? owner.Execute("DELETE FROM {0} WHERE {4}", new OrderedDictionary(), keys) : throw new NotSupportedException();
    }
}
