// 替身 (stand-in)：DevExpress.Web.Data 的資料事件參數，由此頁的程式碼寫成，不是 DevExpress 的程式碼。
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using DevExpress.Web.ASPxGridView;

namespace DevExpress.Web.Data
{
    public class ASPxDataInitNewRowEventArgs : EventArgs
    {
        public ASPxDataInitNewRowEventArgs(OrderedDictionary newValues)
        {
            NewValues = newValues;
        }

        public OrderedDictionary NewValues { get; private set; }
    }

    public class ASPxDataInsertingEventArgs : ASPxDataInitNewRowEventArgs
    {
        public ASPxDataInsertingEventArgs(OrderedDictionary newValues) : base(newValues) { }
    }

    public class ASPxDataUpdatingEventArgs : ASPxDataInitNewRowEventArgs
    {
        public ASPxDataUpdatingEventArgs(OrderedDictionary newValues) : base(newValues) { }
    }

    public class ASPxDataValidationEventArgs : ASPxDataInitNewRowEventArgs
    {
        public ASPxDataValidationEventArgs(OrderedDictionary newValues) : base(newValues)
        {
            Errors = new Dictionary<GridViewColumn, string>();
        }

        public Dictionary<GridViewColumn, string> Errors { get; private set; }
        public string RowError { get; set; }
    }

    public class ASPxDataDeletingEventArgs : CancelEventArgs
    {
    }

    public class ASPxDataUpdatedEventArgs : EventArgs
    {
    }

    public class ASPxDataDeletedEventArgs : EventArgs
    {
    }
}

namespace DevExpress.Data
{
    // 此頁 using 這個命名空間，但沒有用到其中的型別
    internal static class NamespaceMarker
    {
    }
}
