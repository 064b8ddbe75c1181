/*
 * Read-only record of one row that points at a key through a referential integrity rule. The
 * constructor copies the table, key column, related column, target type and required flag from the
 * rule. KeyValue and Description are filled in afterwards through internal setters.
 * OverrideRequired lets callers force the flag on and replace the description.
 */
using System;
using Wilson.ORMapper;

namespace Csla.WORMapper.Util
{
	[Serializable]
	public class ForeignKeyReference : ReadOnlyBase<ForeignKeyReference>
	{

		#region References

		internal ForeignKeyReference(ReferentialIntegrityRule rule)
		{
			Table = rule.ForeignKeyTable;
			KeyName = rule.GetForeignTablePrimaryKey();
			RelatedColumn = rule.FirstForeignColumnName;
			// IsRequired is set only when all DRT_REQUIRED bits are present in Flags; otherwise it
			// stays false.
			if ((rule.Flags & IntegrityRule.DRT_REQUIRED)  == IntegrityRule.DRT_REQUIRED)
			{
				IsRequired = true;
			}
            TargetType = rule.ForeignType;
		}

		#endregion

		#region GetIdValue

		protected override object GetIdValue()
		{
			// Identity joins table, key value and related column, for example
			// "Orders:42:CustomerId", so references that agree on all three count as the same
			// object.
			return Table + ":" + KeyValue + ":" + RelatedColumn;
		}

		#endregion

        public string Table
        {
            get => _table;
		    internal set => _table = value;
		}


		public string KeyName
		{
            get => _keyName;
		    internal set => _keyName = value;
		}


		public object KeyValue
		{
            get => _keyValue;
		    internal set => _keyValue = value;
		}


		public string Description
		{
            get => _description;
		    internal set => _description = value;
		}


		public string RelatedColumn
		{
            get => _relatedCol;
		    internal set => _relatedCol = value;
		}

		public Boolean IsRequired
		{
            get => _required;
		    internal set => _required = value;
		}
		/// <summary>
		/// Overrides required status, and resets description..
		/// </summary>
		public void OverrideRequired(string description)
		{
			_required = true;
			_description = description;
		}
        public Type TargetType
        {
            get => _foreignType;
            internal set => _foreignType = value;
        }
        #region fields

        private string _table;
		private string _keyName;
		private object _keyValue;
		private string _description;
		private string _relatedCol;
		
		private Boolean _required;
		private Type _foreignType;

		#endregion
	}
}
