/*
 * Wraps one schema change so it can run inside a transaction against the change manager's database
 * key and revision settings section. Update makes the proxy the current one in a local context. It
 * runs the change only when the stored attempted-revision marker matches the change's ordinal,
 * then clears that marker and advances the stored revision numbers. The wrapped change is called
 * back at transaction start and during Update, and can reach the proxy through Current and use
 * ValueCache as scratch storage. The simple variant runs the change directly with no revision
 * bookkeeping.
 */
using System;
using System.Collections;
using Csla.Validation;
using System.ComponentModel;

using Csla;
using Csla.Core;
using Csla.Data;

using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Schema
{
    [Serializable]
    public class SchemaChangeProxy:
        TransactionableObject<SchemaChangeProxy>, 
        ISimpleTransaction,
        ITrackStatus
    {
        private SchemaChange _schemaChange = null;
        private string _databaseKey = null;

        /// <summary>
        /// Settings section where the revision markers are read and written; it is copied from the
        /// manager at construction.
        /// </summary>
        private string _revisionSection = null;

        private System.Collections.Specialized.ListDictionary _valueCache = null;
        private bool _bSingleRevision=false;
        #region Constructors
        internal SchemaChangeProxy(SchemaChangeMgr mgr, SchemaChange schemaChange)
        {
            _schemaChange = schemaChange;
            _databaseKey = mgr.DatabaseKey;
            _revisionSection = mgr.RevisionSection;
        }
        #endregion

        #region TransactionableObject overrides
        
        protected override bool TokenRequired
        {
            get{ return false; }
        }

        #endregion

        #region props
        internal SchemaChange SchemaChange
        {
            get { return _schemaChange; }
        }
        #endregion

        /// <summary>
        /// When true, this change can raise the stored update revision but never lower it; see
        /// Update.
        /// </summary>
        public bool SingleRevision
        {
            get { return _bSingleRevision; }
            set { _bSingleRevision = value; }
        }

        #region TrackableObject overrides

        [Browsable(false)]
        public override bool ForceUpdate
        {
            get { return true; }
        }
        #endregion

        /// <summary>
        /// The dictionary is created lazily on first access, so none is allocated if the change
        /// never uses it.
        /// </summary>
        internal IDictionary ValueCache 
        {
            get
            {
                if (_valueCache == null) _valueCache = new System.Collections.Specialized.ListDictionary(); 
                return _valueCache;
            }
        }

        protected internal override string DatabaseKey
        {
            get { return _databaseKey; }
        }

        protected override void OnBeginTrans()
        {
            _schemaChange.OnBeginTrans(this);
        }

        #region LocalContext

        // returns the schema change which is currently being processed
        internal static SchemaChangeProxy Current
        {
            get
            {
                return AutoLocalContext<SchemaChangeProxy>.GetCurrent();
            }
        }

        #endregion
        public override void Update(TransactionContext transaction)
        {
            DatabaseSettingsInitializer.ApplySQLQueryTimeout(transaction.ObjectSpace);
            int nRevision;

            // While this scope is open, Current returns this proxy, so code called from the
            // change's Update can find it; the scope ends when the block exits.
            using (new AutoLocalContext<SchemaChangeProxy>(this))
            {
                //make sure the revision is the next to be processed
                //synchronize with the database revision
                nRevision = GlobalSettings.ReadSetting(transaction,
                        _revisionSection, "AttemptedRevision2", -1);
                // A missing marker reads as -1. Any mismatch skips the change silently and leaves
                // all settings untouched.
                if (nRevision == _schemaChange.RevisionOrdinalNumber)
                {
                    _schemaChange.Update(this, transaction);
                    // The in-progress marker is reset before the revision numbers are advanced,
                    // all within the same transaction.
                    GlobalSettings.WriteSetting(transaction,
                        _revisionSection, "AttemptedRevision2", -1); // reset the revision (no revision in progress)

                    // need to ignore the update revision number in single schema update mode
                    if (!_bSingleRevision || _schemaChange.Revision>GlobalSettings.ReadSetting(transaction,
                        _revisionSection, "UpdateRevision2", -1))
                    {
                        // Example: in single-revision mode with UpdateRevision2 at 650, a change
                        // of revision 600 skips this block, so re-running an older change does not
                        // lower the stored value. In normal mode the value is always written.
                        GlobalSettings.WriteSetting(transaction, _revisionSection, "UpdateRevision2", _schemaChange.Revision);
                        // Only revisions below 700 are also copied into the UpdateRevision
                        // setting.
                        if (_schemaChange.Revision < 700)
                            GlobalSettings.WriteSetting(transaction, _revisionSection, "UpdateRevision", _schemaChange.Revision);

                        // if the change is a compatibility change, the revision number by which we determine
                        // if the application is compatible with a database has to be ADVANCED
                        if (_schemaChange.IsCompatibilityChange)
                        {
                            GlobalSettings.WriteSetting(transaction, _revisionSection, "Revision", _schemaChange.Revision);
                        }
                    }
                }
            }
        }
    }
    [Serializable]
    internal class SimpleSchemaChangeProxy : SchemaChangeProxy
    {

        public SimpleSchemaChangeProxy(SchemaChangeMgr mgr, SchemaChange schemaChange)
            : base(mgr, schemaChange)
        {

        }
        /// <summary>
        /// Runs the change directly, with no query timeout, no local-context scope, and no revision
        /// check or setting writes.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            SchemaChange.Update(this, transaction);
        }
    }
}
