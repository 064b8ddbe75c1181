/*
 * Adds auditing and rename logging on top of RetrieveBase entities. The four audit member names
 * are built from the type name, and SaveAuditData uses them through IObjectHelper to stamp who
 * saved a record and when. It first decides, from the dirty fields and the AuditTableRules,
 * whether the record is audited and whether field-level TableAuditHistory rows are inserted in the
 * caller's transaction. The overload without a user ID resolves the current audit user first and
 * does nothing without one. CopyAuditFields copies the same four stamps onto another auditable
 * object.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;


using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Core;
using Csla.Data;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;
using Csla.WORMapper;
using Csla.Validation;
using static Csla.Validation.RuleArgs;
using Csla.WORMapper.Util;

using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Data.Security;


namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// PersistBase adds additional (minor) variations for persistence logic over base class RetrieveBase.
	/// Adds support for changed tracking.
	/// </summary>
	[Serializable]
    public class PersistBase<T> : RetrieveBase<T>, IPersist, INotifyPropertyChanged, IDataErrorInfo, IAuditableTable, IAuditRecordLevelDetail, ITableMappedClass where T : PersistBase<T>
	{
		/// <summary>
		/// Set by the first two constructors; the tracking constructor leaves it at the enum's
		/// default value.
		/// </summary>
		private SchemaCategory _schemaCategory;

		public PersistBase()
		{
			_schemaCategory = SchemaCategory.Base;
		}

		public PersistBase(SchemaCategory category)
		{
			_schemaCategory = category;
		}

		public PersistBase(bool startTracking)
		{
			if (startTracking)
			{
				// Tracking uses the static category from RetrieveBase<T>, not _schemaCategory, and
				// starts the object in the Inserted state and marked dirty, so it is saved as a
				// new row.
				Cfg.GetObjectSpace(GetSchemaCategory().ToString()).StartTracking(this, InitialState.Inserted);
                MarkDirty(true);
			}
		}

        [Browsable(false)]
        public virtual String AuditTableName
        {
            get
            {
                return GetType().Name;
            }
        }
        [Browsable(false)]
        public virtual String AddUIDMemberName
        {
            // For type ACCESSCODE this gives "_accesscodeAdduid". The object's IObjectHelper
            // indexer must recognise these names, because the shown indexers throw on names they
            // do not list.
            get { return "_" + AuditTableName.ToLowerInvariant() + "Adduid"; }
        }
        [Browsable(false)]
        public virtual String UpdateUIDMemberName
        {
            get { return "_" + AuditTableName.ToLowerInvariant() + "Updateuid"; }
        }
        [Browsable(false)]
        public virtual String AddDateMemberName
        {
            get { return "_" + AuditTableName.ToLowerInvariant() + "Adddate"; }
        }
        [Browsable(false)]
        public virtual String UpdateDateMemberName
        {
            get { return "_" + AuditTableName.ToLowerInvariant() + "Updatedate"; }
        }
        protected string AuditStringValue(string member, int maxLength)
        {
            object value = ((IObjectHelper)this)[member];
            return AuditStringValue(value, maxLength);
        }
        /// <summary>
        /// Null stays null and longer text is cut to maxLength, e.g. "ABCDEFG" with 5 gives
        /// "ABCDE".
        /// </summary>
        protected static string AuditStringValue(object value, int maxLength)
        {
            string retVal = null;
            if (value != null)
            {
                retVal = value.ToString();
                if (retVal.Length > maxLength)
                    retVal = retVal.Substring(0, maxLength);
            }
            return retVal;
        }

        /// <summary>
        /// The names come from this object's AuditTableName, so the destination's indexer must
        /// accept this type's member names.
        /// </summary>
        public void CopyAuditFields(IAuditableTable destination)
        {
            ((IObjectHelper)destination)[AddUIDMemberName] = ((IObjectHelper)this)[AddUIDMemberName];
            ((IObjectHelper)destination)[UpdateUIDMemberName] = ((IObjectHelper)this)[UpdateUIDMemberName];
            ((IObjectHelper)destination)[AddDateMemberName] = ((IObjectHelper)this)[AddDateMemberName];
            ((IObjectHelper)destination)[UpdateDateMemberName] = ((IObjectHelper)this)[UpdateDateMemberName];
        }
		public void SaveAuditData(TransactionContext transaction, AuditTableRules rules)
		{
			string auditUserId = EMPLOYEE.GetAuditUserId();
			// With no audit user nothing is recorded: no history rows and no add or update stamps.
			if (!string.IsNullOrEmpty(auditUserId))
			{
				SaveAuditData(transaction, rules, auditUserId);
			}
		}

        /// <summary>
        /// Special Overload of SaveAuditData that allow for setting of the UserID on the audit.
        /// </summary>
        public void SaveAuditData(TransactionContext transaction, AuditTableRules rules, string auditUID)
        {
            DateTime audittime = DateTimeHelper.Now;
            // A single timestamp serves every history row and stamp written during this save.
            Utilities.StripMilliseconds(ref audittime);
            DataAuditType objectAuditType = rules.TableAuditType;

            EntityMap em = WORMapperBusinessBase<T>.EntityMap;

			// New objects skip the field scan and use the table's audit type unchanged.
			if (!base.IsNew)
			{
				DataAuditType nextAuditType = DataAuditType.None;
				DataAuditType ruleType = DataAuditType.None;
				foreach (FieldMap fm in WORMapperBusinessBase<T>.EntityMap.Fields)
				{
					object original;
					if (base.IsDirtyField (fm.Member, out original))
					{
						AuditFieldRule rule = rules[fm.Member];
						if (rule != null)
						{
							ruleType = rule.AuditType;
							// This relies on the ordering of DataAuditType: the strongest type
							// among the dirty fields becomes the record's type. For example, a
							// field without a rule contributes the table type, and a field with a
							// FieldLevel rule contributes FieldLevel; the larger of the two wins.
							if (ruleType > nextAuditType)
								nextAuditType = ruleType;
						}
						else
						{
							if (objectAuditType > nextAuditType)
								nextAuditType = objectAuditType;
							ruleType = objectAuditType;
						}
						// History rows are written only for fields whose own effective type is
						// FieldLevel, each keyed by upper-case table name, field alias and primary
						// key value.
						if (ruleType == DataAuditType.FieldLevel)
						{
                            TableAuditHistory aud = TableAuditHistory.Create();
                            aud.TableName = AuditTableName.ToUpperInvariant();
							aud.FieldName = fm.FieldAlias;
                            aud.KeyValue = GetPrimaryKeyValue().ToString();
							aud.CurrentValue = AuditStringValue (fm.Member, rules.MaxAuditLength);
							aud.PreviousValue = AuditStringValue (original, rules.MaxAuditLength);
							if (!DataHelper.IsNullUpdate(fm, aud.PreviousValue, aud.CurrentValue))
							{
								aud.AuditDate = audittime;
								aud.AuditUID = auditUID;
								// Each row is inserted through the caller's transaction, so it
								// commits or rolls back together with the audited change.
								transaction.ObjectSpace.StartTracking (aud, InitialState.Inserted);
								transaction.Transaction.PersistChanges (aud);
							}
						}
					}
				}
				// With no dirty fields this stays None, so an unchanged existing record gets no
				// new update stamp.
				objectAuditType = nextAuditType;
			}

			if (objectAuditType != DataAuditType.None)
			{
				((IObjectHelper)this)[UpdateDateMemberName] = audittime;
				((IObjectHelper)this)[UpdateUIDMemberName] = auditUID;
				// Add stamps are written only for new records, so later updates keep the original
				// add user and date.
				if (base.IsNew)
				{
					((IObjectHelper)this)[AddDateMemberName] = audittime;
					((IObjectHelper)this)[AddUIDMemberName] = auditUID;
				}
			}
        }

		protected override void OnRenamed(TransactionContext transaction, object oldKey, object newKey)
		{
			EventLog.LogAnEvent(Resource.IDS_KEYSRENAMEDTOSINTABLES, EventLogTypes.Information, Resource.IDS_RENAME,
				Csla.WORMapper.Utility.GetKeyString(oldKey), 
				Csla.WORMapper.Utility.GetKeyString(oldKey),
				Csla.WORMapper.Utility.GetKeyString(newKey),
				GetType().Name.ToUpperInvariant());
		}
	}
}
