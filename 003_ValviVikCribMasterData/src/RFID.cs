/*
 * RFID tag business object for a crib, with the tag's fields and change notifications declared
 * alongside in the same class. TagType works out what a tag is assigned to by checking CribBin,
 * SerialID, ItemNumber and EmployeeID in that order. Most other members build on it:
 * GetEffectiveItemNumber, the lazily resolved ItemObject, AllowOtherCrib, the checkout resolve and
 * purge helpers, and the validation rules. Status, LastCrib, LastTransaction and LastEmployee are
 * shared bookkeeping that only SetStatus, ClearStatus and the last-seen command write. Changing
 * SerialID runs OnSerialIDChanged, which copies the serial record's item number into ItemNumber
 * before any subscribers run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using Csla;
using Csla.Data;
using Csla.Validation;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using System.Configuration;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DisplayName("RFID")]
    [DataObject]
    public partial class RFID : PersistBase<RFID>, IPrimaryDescription, ISupportCustomFields, Wilson.ORMapper.IObjectHelper
    {
        /// <summary>
        /// TagType returns CribBin, SerialID, Item, Employee or Unknown.
        /// </summary>
        public enum TagTypes : int
        {
            CribBin = 0,
            Item = 1,
            SerialID = 2,
            Employee = 3,
            Unused = 4,
            Unknown = 5,
        }

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();
            // A new tag starts with Status set to Unknown rather than null, so ClearStatus will
            // reset it later instead of skipping it.
            Status = (short)RFIDStatus.Unknown;

        }

        [Browsable(false)]
        public bool AllowOtherCrib
        {
            get
            {
                // Any tag not on a crib bin passes. A crib-bin tag passes only when its effective
                // item resolves and is not serialized. Example: a bin holding a serialized item
                // gives false, and so does a bin whose item cannot be found, because ItemObject is
                // then null.
                return TagType != TagTypes.CribBin ||
                (ItemObject != null && ItemObject.IsSerialized == false);
            }
        }

        public bool GetBatchItemQualifier(out string BatchItemQualifier)
        {
            // Checks run in TagType precedence order. A tag with only EmployeeID falls through to
            // failure, returning false with an empty qualifier.
            bool bSucceeded = true;
            BatchItemQualifier = string.Empty;
            if (!string.IsNullOrEmpty(CribBin))
            {
                // If the bin holds exactly one serial, that serial identifies the batch item.
                // Example: bin "A-1" with one serial "S9" gives "/SS9"; with two serials it gives
                // "/BA-1".
                if (ItemSerial.Count("CRIBBIN={0}",
                    CribBin) == 1)
                {
                    BatchItemQualifier = "/S" +
                        ItemSerial.GetField<string>("SERIALID", "CRIBBIN", CribBin);
                }
                else
                {
                    BatchItemQualifier = "/B" + CribBin;
                }
            }
            else
                if (!string.IsNullOrEmpty(SerialID))
                {
                    BatchItemQualifier = "/S" + SerialID;
                }
                else
                    if (!string.IsNullOrEmpty(ItemNumber))
                    {
                        BatchItemQualifier = "/I" + ItemNumber;
                    }
                    else bSucceeded = false;

            return bSucceeded;
        }

        public bool IsStatus(RFIDStatus status)
        {
            // A null Status compares as 0, so a tag never given a status matches whichever
            // RFIDStatus has the value 0.
            return (Status ?? 0) == (short)status;
        }

        public void ClearStatus(DateTime lastTransaction,
            string lastEmployee)
        {
            // Status and LastCrib are reset only when they already hold a value, so null columns
            // stay null. The timestamp and employee are always overwritten, and the
            // LastTransaction setter drops milliseconds.
            if (Status != null) Status = (short)RFIDStatus.Unknown;
            if (LastCrib != null) LastCrib = 0;
            LastTransaction = lastTransaction;
            LastEmployee = lastEmployee;
        }

        public void SetStatus(RFIDStatus status, int nLastCrib,
            DateTime lastTransaction, string lastEmployee)
        {
            Status = (short)status;
            LastCrib = nLastCrib;
            LastTransaction = lastTransaction;
            LastEmployee = lastEmployee;
        }

        /// <summary>
        /// Leaves LastTransaction and LastEmployee unchanged, unlike the four-argument overload.
        /// </summary>
        public void SetStatus(RFIDStatus status, int nLastCrib)
        {
            Status = (short)status;
            LastCrib = nLastCrib;
        }

        [DisplayColumn("Tag Type", 13)]
        public TagTypes TagType
        {
            get
            {
                // The first non-empty field wins. A tag with both CribBin and SerialID set reports
                // CribBin, and an empty string counts as unset.
                if (!string.IsNullOrEmpty(CribBin)) return TagTypes.CribBin;
                if (!string.IsNullOrEmpty(SerialID)) return TagTypes.SerialID;
                if (!string.IsNullOrEmpty(ItemNumber)) return TagTypes.Item;
                if (!string.IsNullOrEmpty(EmployeeID)) return TagTypes.Employee;

                return TagTypes.Unknown;
            }

        }

        public void ClearAssignment()
        {
            // SerialID is cleared first because its change handler may copy an item number into
            // ItemNumber; the explicit ItemNumber clear that follows overwrites it. Afterwards
            // TagType is Unknown.
            SerialID = string.Empty;
            CribBin = string.Empty;
            ItemNumber = string.Empty;
            EmployeeID = string.Empty;
            // LotNo is zeroed only when it already has a value, the same pattern ClearStatus uses.
            if(LotNo!=null) LotNo=0;
            OverrideCrib = null;

            ClearStatus(DateTimeHelper.Now,
                EMPLOYEE.GetCurrentUserId());
        }

        [Browsable(false)]
        public INVENTRY ItemObject
        {
            get
            {
                // Keyed by the effective item number, not the ItemNumber field, so crib-bin and
                // serial tags resolve their item through the bin or serial record.
                return GetDependencyProperty(
                    (DependencyPropertyInfo<INVENTRY, string>)INVENTRYObjectProperty,
                    GetEffectiveItemNumber());
            }
        }

        public string ItemObjectDescription
        {
            get
            {

                // Empty when no item resolves, for example on employee or unassigned tags.
                return ItemObject == null ? string.Empty : ItemObject.Description1;

            }
        }

        [Browsable(false)]
        public STATION BinObject
        {
            get
            {
                // Looked up by CribBin; an empty CribBin is passed through as the key.
                return GetDependencyProperty(
                    (DependencyPropertyInfo<STATION, string>)STATIONObjectProperty,
                    CribBin);
            }
        }

        [Browsable(false)]
        public ItemSerial ItemSerialObject
        {
            get
            {
                return GetDependencyProperty(
                    (DependencyPropertyInfo<ItemSerial, string>)ItemSerialObjectProperty,
                    SerialID);
            }
        }

        [Browsable(false)]
        public LotNumber LotNumberObject
        {
            get
            {
                // Keyed by the nullable LotNo, so a tag without a lot passes null.
                return GetDependencyProperty(
                    (DependencyPropertyInfo<LotNumber, int?>)LotNumberObjectProperty,
                    LotNo);
            }
        }

        public string LotNumber
        {
            get
            {
                // Returns the lot's text value rather than the numeric LotNo.
                return (LotNumberObject == null)
                    ? string.Empty : LotNumberObject.LotNumberMember;
            }
        }

        [Browsable(false)]
        public EMPLOYEE EmployeeObject
        {
            get
            {
                // Keyed by EmployeeID, which is set only on employee tags.
                return GetDependencyProperty(
                    (DependencyPropertyInfo<EMPLOYEE, string>)EMPLOYEEObjectProperty
                    ,
                    EmployeeID);
            }
        }

        public string EmployeeName
        {
            get
            {
                return (EmployeeObject == null)
                    ? string.Empty : EmployeeObject.Name;
            }
        }


        /// <summary>
        /// Runs inside one transaction: it saves the history row (Argument), then loads the tag by
        /// the history's RFIDNo and stores the crib number (Argument2) as LastCrib. Both writes
        /// share the context. If the tag no longer exists, only the history row is written.
        /// </summary>
        [Serializable]
        class CheckIntoLastSeenCribCommand :
            TransactionalCommand<CheckIntoLastSeenCribCommand, RFIDLastSeenHistory, int>
        {
            protected override void Execute(TransactionContext context)
            {
                Argument.Update(context);
                RFID rfid = RFID.Get(Argument.RFIDNo);
                if (rfid != null)
                {
                    rfid.LastCrib = Argument2;
                    rfid.Update(context);
                }
            }
        }

        public static RFIDLastSeenHistory CheckIntoLastSeen(int rfidNo,
            string readerName, string notation, int nCrib)
        {



                // The history row is stamped with the current time before the command saves it.
                RFIDLastSeenHistory history = RFIDLastSeenHistory.Create();

                history.RFIDNo = rfidNo;
                history.RFIDDateLastSeen = DateTimeHelper.CurrentTime;
                history.RFIDReaderName = readerName;
                history.RFIDNotation = notation;
                    
                // Returns the Argument carried by the executed command, the history row as updated
                // by the save.
                history = CheckIntoLastSeenCribCommand.Execute(history, nCrib).Argument;

                return history;
            
        }

        public static int RFIDIsAssigned(string Tag, out string OldContext)
        {
            // Looks up the first tag whose RFID column equals Tag, then applies the assignment
            // check below; an unknown tag gives null and so 1.
            return RFIDIsAssigned(RFID.GetFirst("RFID={0}","RFIDNO", Tag), out OldContext);
        }

        public static int RFIDIsAssigned(RFID rfid, out string OldContext)
        {
            // Result codes: 1 means no such tag, 3 means the tag exists but is unassigned, 2 means
            // it is assigned. OldContext holds the message.
            int retval = 0;
            OldContext = string.Empty;
            if (rfid != null)
            {
                // The checks run as employee, item, serial, crib bin and each overwrites
                // OldContext. When several fields are set, the later one wins. Example: a tag with
                // ItemNumber and SerialID reports the serial message.
                string tagMember = rfid.RFIDMember;
                retval = 3;
                if (!string.IsNullOrEmpty(rfid.EmployeeID))
                {
                    retval = 2;
                    OldContext = string.Format(Resource.IDS_TAG_0_ISALREADYASSIGNEDTOEMPLOYEE_1, tagMember, rfid.EmployeeID);
                }
                if (!string.IsNullOrEmpty(rfid.ItemNumber))
                {
                    retval = 2;
                    OldContext = string.Format(Resource.IDS_TAG_0_ISALREADYASSIGNEDTOITEMNUMBER_1, tagMember, rfid.ItemNumber);
                }
                if (!string.IsNullOrEmpty(rfid.SerialID))
                {
                    retval = 2;
                    OldContext = string.Format(Resource.IDS_TAG_0_ISALREADYASSIGNEDTOSERIAL_1, tagMember, rfid.SerialID);
                }
                if (!string.IsNullOrEmpty(rfid.CribBin))
                {
                    retval = 2;
                    OldContext = string.Format(Resource.IDS_TAG_0_ISALREADYASSIGNEDTOCRIBBIN_1, tagMember, rfid.CribBin);
                }
            }
            else
            {
                retval = 1;
            }

            return retval;
        }

        /// <summary>
        /// Tags the already assigned.
        /// </summary>
        /// <param name="someObject">The object a tag may be assigned to.</param>
        /// <returns>
        ///   <c>true</c> if a tag is already assigned to the specified object; otherwise, <c>false</c>.
        /// </returns>
        [Obsolete]
        public static bool TagAlreadyAssigned(IAcceptRfidAssignment someObject)
        {
            // Only STATION, ItemSerial and EMPLOYEE objects are looked up; any other implementer
            // leaves rfid null and returns false.
            RFID rfid = null;
            if (someObject is STATION)
            {
                rfid = RFID.GetFirst("CRIBBIN={0}",
                    "CRIBBIN", ((STATION)someObject).CribBin);
            }
            else
                if (someObject is ItemSerial)
                {
                    rfid = RFID.GetFirst("SERIALID={0}",
                        "SERIALID", ((ItemSerial)someObject).SerialID);
                }
                else
                    if (someObject is EMPLOYEE)
                    {
                        rfid = RFID.GetFirst("EMPLOYEEID={0}",
                            "EMPLOYEEID", ((EMPLOYEE)someObject).Id);
                    }

            if (rfid != null)
            {
                return true;
            }
            return false;
        }

        public string GetEffectiveItemNumber()
        {
            string effectiveItem = string.Empty;
            // Employee and Unknown tags yield an empty string. A crib-bin or serial tag whose bin
            // or serial record cannot be loaded also yields empty.
            switch (TagType)
            {
                case TagTypes.CribBin:
                    if (BinObject != null)
                        effectiveItem = BinObject.Item;
                    break;
                case TagTypes.Item:
                    effectiveItem = ItemNumber;
                    break;
                case TagTypes.SerialID:
                    // Returns the serial record's item directly rather than through effectiveItem.
                    if (ItemSerialObject != null)
                        return ItemSerialObject.ItemNumber;
                    break;
            }

            return effectiveItem;
        }

        /// <summary>
        /// Cached after the first read, so a change to the setting is not seen until the process
        /// restarts.
        /// </summary>
        static bool? _bEnableSingleCribBinPurge = null;

        public static bool EnableSingleCribBinPurge
        {
            get
            {
                if (_bEnableSingleCribBinPurge == null)
                {
                    string sEnabled = ConfigurationManager.AppSettings["EnableSingleCribBinPurge"];
                    // Enabled unless the setting equals "False", ignoring case; a missing setting
                    // leaves the purge enabled.
                    _bEnableSingleCribBinPurge = !bool.FalseString.Equals(sEnabled,
                        StringComparison.InvariantCultureIgnoreCase);
                }

                return (bool)_bEnableSingleCribBinPurge;
            }
        }

        /// <summary>
        /// Purges the check out record.
        /// </summary>
        internal void PurgeCheckOutRecord(TransactionContext context)
        {
            int purged;

            if (TagType == TagTypes.SerialID)
            {
                // COMPAT: Old versions assigned the serial id but not the rfid no,
                // so records are matched by serial id as well
                CHECKOUT.Delete(context, "CHECKOUTRFIDNO={0} OR SERIALID={1}", RFIDNo, SerialID);
            }
            else
            {
                // The deleted row count decides whether the crib-bin fallback below runs; it
                // applies only when no checkout carried this tag's number.
                purged = CHECKOUT.Delete(context, "CHECKOUTRFIDNO={0}", RFIDNo);
                // EE-1137 Single serial and crib bin checkouts
                // We have a case when serialized item is checked out with CribBin EE-1137, user having ability to check
                // into back into the bin, so we will remove the records to avoid the order in which is being purged
                if (purged == 0 && EnableSingleCribBinPurge && TagType == TagTypes.CribBin)
                {
                    // Check item
                    if (ItemObject != null && ItemObject.IsSerialized)
                    {
                        // More than one tag can be associated with one crib bin
                        if (RFID.Count("CRIBBIN={0}", CribBin) == 1)
                        {
                            // Deletes every checkout for the bin, whichever employee holds it,
                            // which is why this branch requires the tag to be the bin's only tag.
                            purged = CHECKOUT.Delete(context, "CRIBBIN={0}", CribBin);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Resolves the check out record.
        /// </summary>
        /// <param name="Crib">The crib.</param>
        /// <param name="employeeID">The employee ID.</param>
        /// <returns></returns>
        public CHECKOUT ResolveCheckOutRecord(int Crib, string employeeID)
        {
            // The match on the tag's own number is tried first; the per-type fallbacks below run
            // only when none is found.
            CHECKOUT checkOut = CHECKOUT.GetFirst("CheckOutRFIDNo={0}", string.Empty, RFIDNo);

            if (checkOut == null)
            {
                if (TagType == TagTypes.SerialID)
                {
                    checkOut = CHECKOUT.GetFirst("SerialID={0}", string.Empty, SerialID);
                }
                else
                    if (TagType == TagTypes.CribBin)
                    {
                        // Prefers the given employee's checkout for the bin; failing that, any
                        // checkout for the bin is taken.
                        checkOut = CHECKOUT.GetFirst("CribBin={0} AND Employee={1}",
                            string.Empty, CribBin, employeeID);
                        if (checkOut == null)
                        {
                            checkOut = CHECKOUT.GetFirst("CribBin={0}", string.Empty, CribBin);
                        }
                    }
                    else
                        if (TagType == TagTypes.Item)
                        {
                            // Item tags only match the given employee's checkout, with no broader
                            // fallback. Employee and Unknown tags return null.
                            checkOut = CHECKOUT.GetFirst("Item={0} AND Employee={1}",
                                string.Empty, ItemNumber, employeeID);
                        }

            }

            return checkOut;

        }

        public string ResolveSerialID()
        {
            // A tag's own SerialID wins. A crib-bin tag yields the bin's serial only when the bin
            // holds exactly one; with zero or several serials the result is empty.
            string serialID = string.Empty;
            if (!string.IsNullOrEmpty(SerialID))
                serialID = SerialID;
            else
                if (TagType == TagTypes.CribBin)
                {
                    int serialCount = ItemSerial.Count("CRIBBIN={0}", CribBin);
                    if (serialCount == 1)
                        // CribBin value must be unique in this case
                    {
                        serialID = ItemSerial.GetField<string>("SERIALID",
                            "CRIBBIN", CribBin);
                    }
                }

            return serialID;

        }

        #region ReferentialIntegrity

        protected override void OnSave(TransactionContext transaction)
        {
            // Runs after the base save in the same transaction, so the renamed references are
            // committed together with the new tag value.
            base.OnSave(transaction);
            object oldRfidMember;
            if (IsDirtyField("_rFIDMember", out oldRfidMember))
            {
                // rename all refs
                foreach (ReferentialIntegrityRule rule in
                    RFID.RefIntRulesManager.RulesList)
                {
                    // Only rules whose primary column is "RFID" hold the tag's text value. Rules
                    // keyed on the tag number need no rename, because that number does not change
                    // here.
                    if (rule.PrimaryColumnName == "RFID")
                    {
                        rule.RenameReferences(oldRfidMember, _rFIDMember, transaction);
                    }
                }
            }

        }

        /// <summary>
        /// Adds the class referential integrity rules.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            // Trans and RFIDLastSeenHistory are registered with the delete rule; CheckOut and
            // BatchLog below use the nullify rule, all keyed on the tag's number column.
            IMPLEMENT_RELATEDTABLEEX("Trans", "TransRFIDNo", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("CheckOut", "CheckOutRFIDNo", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("BatchLog", "BatchRFIDNo", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("RFIDLastSeenHistory", "RFIDNo", IntegrityRule.DRT_DELETEREF);

            // RFIDCountDetail and RFIDActivity reference the tag by its RFID value
            ReferentialIntegrityRule rbHolding = IMPLEMENT_RELATEDTABLEEX("RFIDCountDetail",
                "RFID", IntegrityRule.DRT_CLEARREF);
            // Sets the primary column to "RFID" so the rule matches on the tag's text value;
            // OnSave filters rules by this name.
            rbHolding.SetPrimaryColumnName("RFID");
            rbHolding = IMPLEMENT_RELATEDTABLEEX("RFIDActivity", "RFID", IntegrityRule.DRT_CLEARREF);
            rbHolding.SetPrimaryColumnName("RFID");

            // RFID - hosted
            IMPLEMENT_RELATEDTABLEEX("RFID", "ParentRFIDNo", IntegrityRule.DRT_NULLIFYREF);
        }

        /// <summary>
        /// Adds the referential integrity rules.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }


        #endregion

        #region Business Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // RFIDMember must be non-empty and is reported under the friendly name "RFID".
            ValidationRules.AddRule(CommonRules.StringRequired,
                new RuleArgs("RFIDMember") { PropertyFriendlyName = "RFID" });

            ValidationRules.AddRule<RFID>(UniqueName, "RFIDMember");

            ValidationRules.AddRule<RFID>(SerialIDRequiredForSerializedItem, "SerialID");

            ValidationRules.AddRule<RFID>(BlockDuplicateSerialID, "SerialID");

            // SerialID rules depend on TagType and ItemObject, which read ItemNumber and CribBin,
            // so changing those fields re-runs the SerialID rules.
            ValidationRules.AddDependentProperty("ItemNumber", "SerialID");

            ValidationRules.AddDependentProperty("CribBin", "SerialID");

            // OverrideCrib depends on TagType, so each field that feeds TagType is made to re-run
            // this rule.
            ValidationRules.AddRule<RFID>(RestrictOverrideCrib, "OverrideCrib");
            ValidationRules.AddDependentProperty("ItemNumber", "OverrideCrib");
            ValidationRules.AddDependentProperty("CribBin", "OverrideCrib");
            ValidationRules.AddDependentProperty("Employee", "OverrideCrib");
            ValidationRules.AddDependentProperty("SerialID", "OverrideCrib");
            ValidationRules.AddDependentProperty("LotNo", "OverrideCrib");

        }



        #region Validation Rules
        /// <summary>
        /// Serializeds the item OK.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="Csla.Validation.RuleArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        protected static bool SerialIDRequiredForSerializedItem(RFID target,
            RuleArgs e)
        {
            bool bValid = true;

            // Only an item or serial tag with an empty SerialID can fail. Since a serial tag by
            // definition has a SerialID, in practice this catches item tags. Example: an item tag
            // for a serialized item with no serial is invalid.
            if ((target.TagType == TagTypes.Item ||
                target.TagType == TagTypes.SerialID)
                && string.IsNullOrEmpty(target.SerialID)
                && target.ItemObject != null)
            {
                if (target.ItemObject.IsSerialized)
                {
                    e.Description =
                        string.Format(Resource.IDS_SERIALIDREQUIREDFORSERIALIZEDITEM_0,
                    target.ItemNumber);
                    bValid = false;
                }
            }


            return bValid;
        }

        /// <summary>
        /// Blocks the duplicate serial ID.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="e">The <see cref="Csla.Validation.RuleArgs"/> instance containing the event data.</param>
        /// <returns></returns>
        public static bool BlockDuplicateSerialID(RFID target,
        RuleArgs e)
        {
            bool bValid = true;

            // Skipped for saved records whose serial is unchanged, so the record's own stored row
            // is not reported as a duplicate.
            if (!string.IsNullOrEmpty(target.SerialID) &&
                (target.IsNew || target.IsDirtyField("_serialID")))
            {
                // Finds any tag row already stored with this serial. For an edited record, its
                // stored row still holds the old serial and so does not match itself.
                string sRfidTag = RFID.GetField<string>("RFID",
                    "SERIALID", target.SerialID);
                if (!string.IsNullOrEmpty(sRfidTag))
                {
                    e.Description =
                        string.Format(Resource.IDS_SERIALID_0_ISALREADYASSIGNEDTORFIDTAG_1,
                    target.SerialID, sRfidTag);

                    // Duplicate SerialID is a warning when allowed by configuration
                    if ("true".Equals(ConfigurationManager.AppSettings["AllowDuplicateSerialRFIDTag"],
                        StringComparison.OrdinalIgnoreCase))
                        e.Severity = Csla.Validation.RuleSeverity.Warning;
                    else e.Severity = Csla.Validation.RuleSeverity.Error;

                    bValid = false;
                }
            }

            return bValid;
        }

        public static bool RestrictOverrideCrib(RFID target, RuleArgs e)
        {
            bool bValid = true;
            // Override cribs are allowed only on item tags; any other tag type, including Unknown,
            // fails when OverrideCrib has a value.
            if (target.OverrideCrib != null &&
                target.TagType != TagTypes.Item)
            {
                e.Description =
                      string.Format(Resource.IDS_OVERRIDECRIBCANNOTBESPECIFIEDFOR_0_ASSIGNEDTAG,
                  target.TagType);
                bValid = false;
            }

            return bValid;
        }

        #endregion
        #endregion



        #region Propertychanged Events

        /// <summary>
        /// Handlers of SerialIDChanged that are not serialized
        /// </summary>
        [NonSerialized]
        [NotUndoable]
        private EventHandler _nonSerializableSerialIDChangedHandlers;
        /// <summary>
        /// Handlers are split by whether they can travel with the object. Public static methods, or
        /// public methods on serializable types, are kept here; all others go in the non-serialized
        /// field. Neither field takes part in undo.
        /// </summary>
        [NotUndoable]
        private EventHandler _serializableSerialIDChangedHandlers;

        /// <summary>
        /// Occurs when the SerialID changes.
        /// </summary>
        public event EventHandler SerialIDChanged
        {

            add
            {
                // A handler counts as serializable only if it is public and is either static or
                // declared on a serializable type.
                if (value.Method.IsPublic &&
                    (value.Method.DeclaringType.IsSerializable ||
                    value.Method.IsStatic))
                {
                    _serializableSerialIDChangedHandlers =
                        (EventHandler)Delegate.Combine(_serializableSerialIDChangedHandlers, value);
                }
                else
                {
                    _nonSerializableSerialIDChangedHandlers =
                        (EventHandler)Delegate.Combine(_nonSerializableSerialIDChangedHandlers, value);
                }
            }

            remove
            {
                // Uses the same test as add, so a handler is removed from the list it was added
                // to.
                if (value.Method.IsPublic &&
                    (value.Method.DeclaringType.IsSerializable ||
                    value.Method.IsStatic))
                {
                    _serializableSerialIDChangedHandlers =
                        (EventHandler)Delegate.Remove(_serializableSerialIDChangedHandlers, value);
                }
                else
                {
                    _nonSerializableSerialIDChangedHandlers =
                        (EventHandler)Delegate.Remove(_nonSerializableSerialIDChangedHandlers, value);
                }
            }

        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void OnSerialIDChanged()
        {
            // ItemNumber is refreshed before handlers run, so subscribers see the serial's item.
            // Handlers in the non-serialized list run first.
            SetItemNumberForSerialID();
            EventArgs e = EventArgs.Empty;
            if (_nonSerializableSerialIDChangedHandlers != null)
                _nonSerializableSerialIDChangedHandlers(this, e);
            if (_serializableSerialIDChangedHandlers != null)
                _serializableSerialIDChangedHandlers(this, e);
        }

        private void SetItemNumberForSerialID()
        {
            // When the serial is not found, ItemNumber keeps its current value.
            if (ItemSerialObject != null)
            {
                ItemNumber = ItemSerialObject.ItemNumber;
            }
        }



        #endregion

        /// <summary>
        /// Gets the primary dexcription.
        /// <seealso cref="ValviVik.CribMaster.Data.Util.IPrimaryDescription"/>
        /// </summary>
        /// <value>The primary dexcription.</value>
        public string PrimaryDescription
        {
            get
            {
                // Example: tag "T100" on a crib bin whose item is "ABC" gives "T100, Item ABC". A
                // tag with no effective item gives just "T100".
                string desc = RFIDMember;
                string itemNumber = GetEffectiveItemNumber();
                if (!string.IsNullOrEmpty(itemNumber))
                {
                    desc += string.Format(", Item {0}", itemNumber);
                }
                return desc;
            }
        }

    }
}
