/*
 * Holds the audit settings for one table: a table-wide audit type, a dictionary of per-field rules
 * keyed by mapped field name, and a cached list of those rules sorted by column name. Writing a
 * rule through the indexer drops the cached list, and the next FieldList read rebuilds it from the
 * dictionary. MaxAuditLevel combines the table type with the highest field rule type. Field rules
 * can raise the level only when the table type is below TableLevel.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Csla.WORMapper.Util
{
    public class AuditTableRules
    {
        #region Constants
        public const int DefaultMaxAuditLength = 255;
        #endregion
        #region Members
        private string _tableName;
        private DataAuditType _tableAuditType;
        private int _maxAuditLength = DefaultMaxAuditLength;
        private Dictionary<string, AuditFieldRule> _fieldLookup;
        /// <summary>
        /// Sorted copy of _fieldLookup values. A null value means it must be rebuilt. Only the
        /// indexer setter resets it, so rules added straight through FieldLookup do not appear
        /// until the list is rebuilt.
        /// </summary>
        private List<AuditFieldRule> _fieldList;
        #endregion

        #region Var Accessors

        #region Properties

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public DataAuditType TableAuditType
        {
            get { return _tableAuditType; }
            set { _tableAuditType = value; }
        }

        public int MaxAuditLength
        {
            get { return _maxAuditLength; }
            set { _maxAuditLength = value; }
        }
        #endregion

        public Dictionary<string, AuditFieldRule> FieldLookup
        {
            get
            {
                if (_fieldLookup == null)
                    _fieldLookup = new Dictionary<string, AuditFieldRule>();
                return _fieldLookup;
            }
        }

        public List<AuditFieldRule> FieldList
        {
            get 
            {
                // When no field rules exist, GetSortedFieldList returns null. The getter then
                // returns null, and every later read tries the rebuild again.
                if (_fieldList == null)
                {
                    // Initialize _fieldList.
                    _fieldList = GetSortedFieldList();
                }
                return _fieldList;
            }
        }

        /// <summary>
        /// Sorts the current FieldLookup and returns
        /// a sorted list.
        /// </summary>
        /// <returns></returns>
        private List<AuditFieldRule> GetSortedFieldList()
        {
            // Ensure that list is populated
            if (_fieldLookup != null && _fieldLookup.Count > 0)
            {
                // Array.Sort uses AuditFieldRule.CompareTo, so the rules are ordered by ColumnName
                // using string comparison.
                AuditFieldRule[] objArray = new AuditFieldRule[_fieldLookup.Count];
                _fieldLookup.Values.CopyTo(objArray, 0);
                List<AuditFieldRule> sortedList = new List<AuditFieldRule>(_fieldLookup.Count);
                // Sort based on column names
                Array.Sort(objArray);
                // Add to list
                sortedList.AddRange(objArray);
                return sortedList;
            }
            else
                return null;
        }
        #endregion

        #region Calculators

        #region MaxAuditLevel Calculators
        public DataAuditType MaxFieldAuditLevel
        {
            get
            {
                DataAuditType nMaxFieldAuditLevel = DataAuditType.None;

                if (_fieldLookup != null)
                {
                    foreach (AuditFieldRule fieldRule in _fieldLookup.Values)
                    {
                        // The comparison relies on the numeric order of DataAuditType. None starts
                        // the scan, and reaching FieldLevel ends it early, because this loop
                        // treats FieldLevel as the top value.
                        if (fieldRule.AuditType > nMaxFieldAuditLevel)
                        {
                            nMaxFieldAuditLevel = fieldRule.AuditType;
                            // Short-circut, can't get any higher
                            if (nMaxFieldAuditLevel == DataAuditType.FieldLevel)
                            {
                                break;
                            }
                        }
                    }
                }
                return nMaxFieldAuditLevel;
            }
        }

        public DataAuditType MaxAuditLevel
        {
            get
            {
                // Worked cases: a TableAuditType of TableLevel or higher is returned as is, and
                // field rules are ignored. A TableAuditType of None with one FieldLevel field rule
                // returns FieldLevel.
                DataAuditType nMaxLevel = TableAuditType;

                // See if table-level auditing is disabled
                if (nMaxLevel < DataAuditType.TableLevel)
                {
                    DataAuditType nMaxFieldLevel = MaxFieldAuditLevel;
                    if (nMaxFieldLevel > nMaxLevel)
                        nMaxLevel = nMaxFieldLevel;
                }
                return nMaxLevel;
            }
        }

        #endregion

        #endregion

        public override string ToString()
        {
            // Reading FieldLookup here creates an empty dictionary if none exists yet, so Count
            // prints 0 rather than throwing.
            return string.Format("AuditTableRules: {0}, {1}, Count({2})", TableName, TableAuditType, FieldLookup.Count);
        }

        public AuditFieldRule this[string fieldName]
        {
            get
            {
                // Unknown field names return null instead of throwing.
                if (FieldLookup.ContainsKey(fieldName))
                    return FieldLookup[fieldName];
                else
                    return null;
            }
            set
            {
                // This replaces any existing rule for the same field name. Clearing _fieldList
                // makes the next FieldList read re-sort, so the new rule is included.
                FieldLookup[fieldName] = value;
                // Dirty flag for list.
                _fieldList = null;
            }
        }
    }

}
