using System;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// The column and direction a list of the marked class is sorted by when shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultSortAttribute : Attribute
    {
        public DefaultSortAttribute(string columnName, DefaultSortType sortType)
        {
            ColumnName = columnName;
            SortType = sortType;
        }

        public string ColumnName { get; }

        public DefaultSortType SortType { get; }
    }
}
