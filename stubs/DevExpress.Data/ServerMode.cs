// Stand-in for DevExpress's DevExpress.Data assembly: the server-mode list contract (IListServer)
// and its descriptors, the grid enums, and the DXErrorProvider error-info contract.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    /// <summary>
    /// Holds the server-mode list contract a grid works through, plus the error-info types. Apply
    /// passes in the filter, the sort descriptors, the group count and the group and total summary
    /// descriptors. The other members read groups, summaries, keys, unique values and row
    /// positions, and report failures through the two events. ErrorInfo starts with empty text and
    /// ErrorType.None, and an IDXDataErrorInfo object fills it in for itself or for one property.
    /// </summary>
    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }

    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }

    /// <summary>A sort of a server-mode list.</summary>
    public class ServerModeOrderDescriptor
    {
        public ServerModeOrderDescriptor(CriteriaOperator sortExpression, bool isDesc)
        {
            SortExpression = sortExpression;
            IsDesc = isDesc;
        }

        public CriteriaOperator SortExpression { get; private set; }
        public bool IsDesc { get; private set; }
    }

    /// <summary>A summary a server-mode list computes.</summary>
    public class ServerModeSummaryDescriptor
    {
        public ServerModeSummaryDescriptor(CriteriaOperator summaryExpression, Aggregate summaryType)
        {
            SummaryExpression = summaryExpression;
            SummaryType = summaryType;
        }

        public CriteriaOperator SummaryExpression { get; private set; }
        public Aggregate SummaryType { get; private set; }
    }

    /// <summary>A group of rows of a server-mode list.</summary>
    public class ListSourceGroupInfo
    {
        private List<object> _summary;
        public int Level { get; set; }
        public object GroupValue { get; set; }
        public int ChildDataRowCount { get; set; }
        public virtual List<object> Summary { get { return _summary ?? (_summary = new List<object>()); } }
    }

    public class ServerModeExceptionThrownEventArgs : EventArgs
    {
        public ServerModeExceptionThrownEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; private set; }
    }

    public class ServerModeInconsistencyDetectedEventArgs : EventArgs
    {
        public ServerModeInconsistencyDetectedEventArgs(string message) { Message = message; }
        public string Message { get; private set; }
        public bool Handled { get; set; }
    }

    /// <summary>A list that filters, sorts, groups and summarises on the server, for grids in server mode.</summary>
    public interface IListServer : IList, ITypedList
    {
        void Apply(CriteriaOperator filterCriteria, ICollection<ServerModeOrderDescriptor> sortInfo, int groupCount,
            ICollection<ServerModeSummaryDescriptor> groupSummaryInfo, ICollection<ServerModeSummaryDescriptor> totalSummaryInfo);
        event EventHandler<ServerModeExceptionThrownEventArgs> ExceptionThrown;
        event EventHandler<ServerModeInconsistencyDetectedEventArgs> InconsistencyDetected;
        int FindIncremental(CriteriaOperator expression, string value, int startIndex, bool searchUp, bool ignoreStartRow, bool allowLoop);
        IList GetAllFilteredAndSortedRows();
        List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup);
        int GetRowIndexByKey(object key);
        object GetRowKey(int index);
        List<object> GetTotalSummary();
        object[] GetUniqueColumnValues(CriteriaOperator expression, int maxCount, CriteriaOperator filter, bool includeFilteredOut);
        int LocateByValue(CriteriaOperator expression, object value, int startIndex, bool searchUp);
        int LocateByExpression(CriteriaOperator expression, int startIndex, bool searchUp);
        void Refresh();
        bool PrefetchRows(ListSourceGroupInfo[] groupsToPrefetch, CancellationToken cancellationToken);
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }

    /// <summary>An error text and its kind, filled in by an IDXDataErrorInfo object.</summary>
    public class ErrorInfo
    {
        public ErrorInfo() { ErrorText = string.Empty; ErrorType = ErrorType.None; }
        public ErrorInfo(string errorText, ErrorType errorType) { ErrorText = errorText; ErrorType = errorType; }
        public string ErrorText { get; set; }
        public ErrorType ErrorType { get; set; }
    }

    /// <summary>An object that reports its errors and those of its properties.</summary>
    public interface IDXDataErrorInfo
    {
        void GetPropertyError(string propertyName, ErrorInfo info);
        void GetError(ErrorInfo info);
    }
}
