using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;
using Csla;
using Csla.WORMapper.Util;
using ValviVik.CribMaster.Util;

namespace Csla.WORMapper
{
	/// <summary>
	/// Static utility class, helper methods that are
	/// used by more than one class.
	/// </summary>
	public static class Utility
	{
		#region Members

		private static string _keyCharacterSet;

		private static string _code39CharacterSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789/.-+$%";
		public static string Code39CharacterSet
		{
			get { return _code39CharacterSet; }
		}

		public static string KeyCharacterSet
		{
			get
			{
				// An empty or null assignment falls back to the Code 39 set on the next read.
				if (string.IsNullOrEmpty(_keyCharacterSet))
				{
					_keyCharacterSet = Code39CharacterSet;
				}
				return _keyCharacterSet;
			}
			set
			{
				_keyCharacterSet = value;
			}
		}

		#endregion

		#region Public Methods

        /// <summary>
        /// Enumerates a list of values and returns results in batches of a
        /// specified size in SQL "IN" statements.
        /// </summary>
        /// <param name="valueList">Enumerable list of values that will be inserted in the SQL IN statement</param>
        /// <param name="filterField">The field name that the values will reference.</param>
        /// <param name="batchSize">Maximum number of values in each SQL IN statement.</param>
        /// <returns></returns>
        public static IEnumerable<SQLFilterBuilder> EnumerateKeyFilters(System.Collections.IEnumerable valueList, string filterField, int batchSize)
        {
            // One builder instance is reused across batches, so each yielded filter is valid only
            // until the caller asks for the next one; copy it first if you need to keep it.
            int nCount = 0;
            SQLFilterBuilder filter = new SQLFilterBuilder(filterField + " IN (");
            foreach (object value in valueList)
            {
                // Values are written with ToString and no quoting, so this suits numeric keys
                // only; a null value throws here.
                filter.AppendFormat("{0},", value.ToString());
                // A batchSize of zero or less never matches the count, so every value ends up in
                // one filter.
                if (++nCount == batchSize)
                {
                    // Drops the trailing comma left by the last value before the closing
                    // parenthesis.
                    filter.Remove(filter.Length - 1, 1);
                    filter.Append(')');
                    yield return filter;

                    filter.Clear();
                    filter.Append(filterField + " IN (");
                    nCount = 0;
                }
            }
            // Writes out the final partial batch. For 5 values with batchSize 2 this gives "F IN
            // (a,b)", "F IN (c,d)" and "F IN (e)". An empty list yields nothing at all.
            if (nCount > 0)
            {
                filter.Remove(filter.Length - 1, 1);
                filter.Append(')');

                yield return filter;
            }
        }

		/// <summary>
		/// Returns true if all the characters in candidate are in the valid Key characters
		/// </summary>
		/// <param name="candidate"></param>
		/// <returns></returns>
		public static bool MatchesKeyCharacterSet(string candidate)
		{
			bool bMatches = StringUtility.IndexOfFirstNotIn(candidate, KeyCharacterSet) < 0;
			return bMatches;
		}

		public static string GetKeyString(object key)
		{
			// For a composite key only the first element is used, so keys that differ only in
			// later parts give the same string.
			if (key is object[])
				return ((object[])key)[0].ToString();
			else
				return key.ToString();
		}

		public static bool EqualOneValue(object left, object right)
		{
			// Two nulls count as equal, while a null against a value does not.
			if (left == null || right == null)
				return left == null && right == null;
			else
				return left.Equals(right);
		}

		/// <summary>
		/// Want to create a file name with a prefix and suffix
		/// that is date and/or time dependent
		/// 
		/// $DT$ = YYYYMMDDHHmmss (date and time)
		/// $D$ = YYYYMMDD
		/// $T$ = HHmmss
		/// $GUID$ = a new GUID
		/// </summary>
		/// <param name="FileName"></param>
		/// <returns></returns>
		public static string ExpandDateTimeTokens(string FileName)
		{
			StringBuilder _FileName = new StringBuilder(FileName);
			int nIndex = _FileName.ToString().IndexOf("$DT$");

			if (nIndex > -1)
			{
				// $DT$ is replaced before $D$ and $T$, because replacing those first would break
				// the longer token apart.
				_FileName.Replace("$DT$", Util.DateTimeHelper.CurrentTime.ToString("yyyyMMddHHmmss"));
			}

			nIndex = _FileName.ToString().IndexOf("$D$");
			if (nIndex > -1)
			{
				_FileName.Replace("$D$", Util.DateTimeHelper.CurrentDate.ToString("yyyyMMdd"));
			}

			nIndex = _FileName.ToString().IndexOf("$T$");
			if (nIndex > -1)
			{
				_FileName.Replace("$T$", Util.DateTimeHelper.CurrentTime.ToString("HHmmss"));
			}

			nIndex = _FileName.ToString().IndexOf("$GUID$");
			if (nIndex > -1)
			{
				_FileName.Replace("$GUID$", Guid.NewGuid().ToString());
			}



			return _FileName.ToString();
		}

		/// <summary>
		/// Want to concatenate a string to the value to be inserted in a database
		/// field without exceeding the size of the field and only trailing
		/// whitespace.
		/// </summary>
		/// <param name="t"></param>
		/// <param name="value"></param>
		/// <param name="fieldname"></param>
		/// <param name="append"></param>
		/// <returns></returns>
		public static string TrimAndAppendToFitDatabaseField(Type t, string value, string fieldname, string append)
		{
			if (string.IsNullOrEmpty(value))
			{
				// With no existing value, only the appended text is stored, with its leading
				// spaces removed so the field does not start with blanks.
				return TrimToFitDatabaseField(t, append.TrimStart(' '), fieldname);
			}
			else if (string.IsNullOrEmpty(append))
				return TrimToFitDatabaseField(t, value, fieldname);
			int nSize = DatabaseHelper.GetColumnSize(t, fieldname);
			if (value.Length + append.Length > nSize)
			{
				// This is the length of value that is kept. For value 8, append 5 and size 10, 8 -
				// (13 - 10) = 5 characters are kept and 5 appended.
				int nAmountToTrim = value.Length - ((value.Length + append.Length) - nSize);
				// When append fills the column by itself, the existing value is dropped and append
				// is truncated to fit.
				if (nAmountToTrim <= 0)
				{
					return TrimToFitDatabaseField(t, append.TrimStart(' '), fieldname);
				}
				else
				{
					return value.Remove(nAmountToTrim) + append;
				}
			}
			else
				return value + append;
		}

		/// <summary>
		/// Make sure that the value that is to be inserted into a database field
		/// doesn't exceed the size of the field.
		/// </summary>
		/// <param name="t"></param>
		/// <param name="value"></param>
		/// <param name="fieldname"></param>
		/// <returns></returns>
		public static string TrimToFitDatabaseField(Type t, string value, string fieldname)
		{
			int nSize = DatabaseHelper.GetColumnSize(t, fieldname);
			// Null or empty values are returned unchanged.
			if (!string.IsNullOrEmpty(value) && value.Length > nSize)
				return value.Remove(nSize);
			else
				return value;
		}

		/// <summary>
		/// Shortcut to copy data fields from one BO to another
		/// property names must be the same.
		/// 
		/// Uses ORMapper column info to collect the list of
		/// properties to map.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		/// <param name="ignoreList"></param>
		public static void Map(object source, object target, params string[] ignoreList)
		{
			List<string> ignore = new List<string>(ignoreList);

			// Columns come from the source's mapping, and properties are looked up on the source
			// type, so target must share those property names and types or SetValue throws.
			DataColumnInfoCollection columns = DatabaseHelper.GetColumnInfoCollection(source.GetType());
			foreach (DataColumnInfo info in columns.Columns)
			{
				// An entry in the ignore list can name either the property or the mapped field.
				if (ignore.Contains(info.MappedPropertyName) || ignore.Contains(info.MappedFieldName))
					continue;
				PropertyInfo prop = source.GetType().GetProperty(info.MappedPropertyName);
				if (prop != null)
				{
					prop.SetValue(target, prop.GetValue(source, null), null);
				}
			}
		}
		#endregion
	}
}
