// 替身 (stand-in)：DevExpress.Web.Data 的事件參數，依此頁的程式碼寫成。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Web.ASPxGridView;

namespace DevExpress.Web.Data
{
    public class ASPxDataInitNewRowEventArgs : EventArgs
    {
        public OrderedDictionary NewValues { get; internal set; }
    }

    /// <summary>
    /// Unlike the DevExpress classes, these inserting and updating arguments have no Cancel, so a
    /// handler cannot skip the write.
    /// </summary>
    public class ASPxDataInsertingEventArgs : ASPxDataInitNewRowEventArgs
    {
    }

    public class ASPxDataUpdatingEventArgs : ASPxDataInitNewRowEventArgs
    {
    }

    public class ASPxDataValidationEventArgs : ASPxDataInitNewRowEventArgs
    {
        public Dictionary<GridViewColumn, string> Errors { get; } = new Dictionary<GridViewColumn, string>();
        public string RowError { get; set; }
    }

    public class ASPxDataDeletingEventArgs : CancelEventArgs
    {
        public OrderedDictionary Keys { get; internal set; }
    }

    public class ASPxDataUpdatedEventArgs : EventArgs
    {
    }

    public class ASPxDataDeletedEventArgs : EventArgs
    {
    }
}

// 此頁 using 這個命名空間，但沒有用到其中的型別
namespace DevExpress.Data
{
    internal class NamespaceMarker
    {
    }
}
