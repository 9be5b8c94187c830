// 替身 (stand-in)：System.Web.Entity 的 EntityDataSource (Mono 與套件來源都沒有)，由此頁的標記與程式碼寫成。
// ConnectionString="name=..." 由 Web.config 的連線字串與 DbProviderFactories 取得連線；EntitySetName 即資料表，
// Where 為此頁的 Entity SQL 寫法 (it.欄位 = @參數)，參數取自 WhereParameters；屬性與參數如原控制項一樣保存在 ViewState。
using System.Collections;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace System.Web.UI.WebControls
{
    public class EntityDataSource : DataSourceControl
    {
        private ParameterCollection whereParameters;

        public string ConnectionString
        {
            get { return (string)ViewState["ConnectionString"]; }
            set { ViewState["ConnectionString"] = value; }
        }

        public string EntitySetName
        {
            get { return (string)ViewState["EntitySetName"]; }
            set { ViewState["EntitySetName"] = value; }
        }

        public string Where
        {
            get { return (string)ViewState["Where"] ?? ""; }
            set { ViewState["Where"] = value; }
        }

        public bool EnableInsert { get; set; }
        public bool EnableUpdate { get; set; }
        public bool EnableDelete { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ParameterCollection WhereParameters
        {
            get
            {
                if (whereParameters == null)
                {
                    whereParameters = new ParameterCollection();
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)whereParameters).TrackViewState();
                    }
                }
                return whereParameters;
            }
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
            Pair state = (Pair)savedState;
            base.LoadViewState(state.First);
            ((IStateManager)WhereParameters).LoadViewState(state.Second);
        }

        protected override DataSourceView GetView(string viewName)
        {
            return new EntityDataSourceView(this);
        }

        #region 執行 SQL
        internal int Execute(string sql, IDictionary values, IDictionary keys, DataTable result)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[ConnectionString.Substring("name=".Length)];
            using (DbConnection conn = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
            {
                conn.ConnectionString = settings.ConnectionString;
                conn.Open();
                DbCommand cmd = conn.CreateCommand();
                cmd.CommandText = String.Format(sql, EntitySetName,
                    String.Join(", ", values.Keys.Cast<string>()),
                    String.Join(", ", values.Keys.Cast<string>().Select(k => "@" + k)),
                    String.Join(", ", values.Keys.Cast<string>().Select(k => k + " = @" + k)),
                    String.Join(" AND ", keys.Keys.Cast<string>().Select(k => k + " = @key_" + k)));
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
        #endregion
    }

    internal class EntityDataSourceView : DataSourceView
    {
        private EntityDataSource owner;

        public EntityDataSourceView(EntityDataSource owner) : base(owner, "")
        {
            this.owner = owner;
        }

        public override bool CanInsert { get { return owner.EnableInsert; } }
        public override bool CanUpdate { get { return owner.EnableUpdate; } }
        public override bool CanDelete { get { return owner.EnableDelete; } }

        protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
        {
            DataTable table = new DataTable();
            string where = owner.Where.Length > 0 ? " WHERE " + owner.Where.Replace("it.", "") : "";
            owner.Execute("SELECT * FROM {0}" + where, owner.WhereParameters.GetValues(HttpContext.Current, owner), new OrderedDictionary(), table);
            return table.DefaultView;
        }

        protected override int ExecuteInsert(IDictionary values)
        {
            if (!CanInsert) throw new NotSupportedException("Insert is not enabled");
            return owner.Execute("INSERT INTO {0} ({1}) VALUES ({2})", values, new OrderedDictionary(), null);
        }

        protected override int ExecuteUpdate(IDictionary keys, IDictionary values, IDictionary oldValues)
        {
            if (!CanUpdate) throw new NotSupportedException("Update is not enabled");
            return owner.Execute("UPDATE {0} SET {3} WHERE {4}", values, keys, null);
        }

        protected override int ExecuteDelete(IDictionary keys, IDictionary oldValues)
        {
            if (!CanDelete) throw new NotSupportedException("Delete is not enabled");
            return owner.Execute("DELETE FROM {0} WHERE {4}", new OrderedDictionary(), keys, null);
        }
    }
}
