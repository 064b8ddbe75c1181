using System;

namespace ValviVik.CribMaster.Util
{
    /// <summary>
    /// Marks a property as a default grid column: its caption and its place among the columns
    /// (-1 puts it after the sequenced columns).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class DisplayColumnAttribute : Attribute
    {
        public DisplayColumnAttribute(string caption, int visibilityIndex)
        {
            Caption = caption;
            VisibilityIndex = visibilityIndex;
        }

        public string Caption { get; }

        public int VisibilityIndex { get; }
    }
}
