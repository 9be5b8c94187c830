/*
 * Hold one row each of the LINE_clientdoc table and its LINE_clientdoc_d child table, linked by
 * Client_ID. NEWPMSEntities reads and inserts them by reflection, so each class name must match
 * its table and each property name must match a column.
 */
using System;

namespace dblib
{
    /// <summary>
    /// LINE 通報服務 (資料表 LINE_clientdoc)
    /// </summary>
    public class LINE_clientdoc
    {
        public String Client_ID { get; set; }
        public String Client_Secret { get; set; }
        public String Client_NAME { get; set; }
        public String REMARK { get; set; }
        public String CREATE_ID { get; set; }
        public DateTime? CREATE_DT { get; set; }
    }

    /// <summary>
    /// 通報服務底下的作業 (資料表 LINE_clientdoc_d)
    /// </summary>
    public class LINE_clientdoc_d
    {
        public String MsgId { get; set; }
        public String Client_ID { get; set; }
        public String PROC_NAME { get; set; }
        public String PROC_TEXT { get; set; }
        public String PROC_GROUP { get; set; }
        public String CREATE_ID { get; set; }
        public DateTime? CREATE_DT { get; set; }
    }
}
