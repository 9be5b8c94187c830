/*
 * Gives reflection-based access to the NEWPMS MySQL database. Each table property reads the whole
 * table of the same name into memory on every access, and queued entities are inserted by
 * SaveChanges. No connection is kept: Open supplies a fresh one for each operation, and mainfunc
 * uses it too.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using MySqlConnector;

namespace dblib
{
    /// <summary>
    /// NEWPMS 的資料內容：資料表讀成同名實體的集合，新增的實體在 SaveChanges 時寫入
    /// </summary>
    public class NEWPMSEntities : IDisposable
    {
        /// <summary>
        /// Entities queued by AddToLINE_clientdoc_d, held until SaveChanges or Dispose clears them.
        /// </summary>
        private List<object> addedEntities = new List<object>();

        /// <summary>
        /// Opens a connection from the NEWPMSEntities connection string; the caller owns it and
        /// must dispose it.
        /// </summary>
        internal static MySqlConnection Open()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["NEWPMSEntities"].ConnectionString);
            conn.Open();
            return conn;
        }

        public IQueryable<LINE_clientdoc> LINE_clientdoc
        {
            get { return Read<LINE_clientdoc>(); }
        }

        public IQueryable<LINE_clientdoc_d> LINE_clientdoc_d
        {
            get { return Read<LINE_clientdoc_d>(); }
        }

        public void AddToLINE_clientdoc_d(LINE_clientdoc_d entity)
        {
            addedEntities.Add(entity);
        }

        #region 讀出資料表
        private IQueryable<T> Read<T>() where T : new()
        {
            List<T> list = new List<T>();
            using (MySqlConnection conn = Open())
            using (MySqlDataReader reader = new MySqlCommand("SELECT * FROM " + typeof(T).Name, conn).ExecuteReader())
            {
                while (reader.Read())
                {
                    T item = new T();
                    foreach (PropertyInfo prop in typeof(T).GetProperties())
                    {
                        // Copies the column that has the property's own name, turning DBNull into
                        // null.
                        prop.SetValue(item, reader[prop.Name] == DBNull.Value ? null : reader[prop.Name]);
                    }
                    list.Add(item);
                }
            }
            return list.AsQueryable();
        }
        #endregion

        #region 寫入新增的資料
        public int SaveChanges()
        {
            int count = addedEntities.Count;
            using (MySqlConnection conn = Open())
            {
                foreach (object entity in addedEntities)
                {
                    PropertyInfo[] props = entity.GetType().GetProperties();
                    // For LINE_clientdoc_d this builds INSERT INTO LINE_clientdoc_d (MsgId,
                    // Client_ID, ..., CREATE_DT) VALUES (@MsgId, @Client_ID, ..., @CREATE_DT). The
                    // @ in the format supplies the prefix for the first name, which Join does not
                    // add.
                    MySqlCommand cmd = new MySqlCommand(String.Format("INSERT INTO {0} ({1}) VALUES (@{2})", entity.GetType().Name,
                        String.Join(", ", props.Select(p => p.Name)), String.Join(", @", props.Select(p => p.Name))), conn);
                    foreach (PropertyInfo prop in props)
                    {
                        cmd.Parameters.AddWithValue("@" + prop.Name, prop.GetValue(entity));
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            // Reached only if every insert succeeded. If one fails, the queue is kept and rows
            // inserted before it stay written, since the loop runs without a transaction.
            addedEntities.Clear();
            // Returns the number of entities queued, not the row counts reported by
            // ExecuteNonQuery.
            return count;
        }
        #endregion

        public void Dispose()
        {
            addedEntities.Clear();
        }
    }
}
