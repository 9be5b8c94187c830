/*
 * Shared back-office helpers that query the NEWPMS database through NEWPMSEntities.Open. They give
 * a menu permission count, a program's display text, DBNull-to-string conversion and new IDs.
 */
using System;
using dblib;
using MySqlConnector;

namespace mainlib
{
    /// <summary>
    /// 後台共用函式
    /// </summary>
    public class mainfunc
    {
        #region 檢查使用者的作業權限 (0 表示沒有權限)
        /// <summary>
        /// Counts SYS_USERMENU rows for the user and program. Any value above 0 means the user has
        /// the right, and duplicate rows give more than 1.
        /// </summary>
        public int CheckUserMenu(String userId, String procName)
        {
            using (MySqlConnection conn = NEWPMSEntities.Open())
            using (MySqlCommand cmd = new MySqlCommand("SELECT COUNT(*) FROM SYS_USERMENU WHERE USER_ID = @USER_ID AND PROC_NAME = @PROC_NAME", conn))
            {
                cmd.Parameters.AddWithValue("@USER_ID", userId);
                cmd.Parameters.AddWithValue("@PROC_NAME", procName);
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
        #endregion

        #region 取出作業名稱
        public cSYS_PROCDAT GetProcText(String procName)
        {
            cSYS_PROCDAT parSYS_PROCDAT = new cSYS_PROCDAT();
            using (MySqlConnection conn = NEWPMSEntities.Open())
            using (MySqlCommand cmd = new MySqlCommand("SELECT PROC_TEXT FROM SYS_PROCDAT WHERE PROC_NAME = @PROC_NAME", conn))
            {
                cmd.Parameters.AddWithValue("@PROC_NAME", procName);
                // ExecuteScalar gives null when no row matches, so an unknown program yields an
                // empty PROC_TEXT rather than null.
                parSYS_PROCDAT.PROC_TEXT = ISDBNULLT(cmd.ExecuteScalar());
            }
            return parSYS_PROCDAT;
        }
        #endregion

        #region 空值轉成空字串
        public String ISDBNULLT(object value)
        {
            return (value == null || value == DBNull.Value) ? "" : value.ToString();
        }
        #endregion

        #region 取得新ID
        public String GetNewID()
        {
            // Format N gives 32 hex digits without hyphens.
            return Guid.NewGuid().ToString("N");
        }
        #endregion
    }

    /// <summary>
    /// 作業資料 (資料表 SYS_PROCDAT)
    /// </summary>
    public class cSYS_PROCDAT
    {
        public String PROC_TEXT = "";
    }
}
