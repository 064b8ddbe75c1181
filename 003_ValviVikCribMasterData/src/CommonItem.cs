/*
 * Business object for one common-numbering record, whose item number and two descriptions are
 * generated from an attribute value list tied to its class. The value list is loaded on demand for
 * the item's class and key. Edits to that list arrive through OnChildChanged and run
 * GenerateFieldsFromValues. Validation rules then do three jobs: they regenerate a field whose
 * override flag is false, set the flag when a typed value differs from the generated one, and copy
 * values to a parent INVENTRY when its link flags are on. Saving via UpdateEx bumps the revision
 * and timestamp and, for new items outside an import, commits the final number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla;
using Csla.Data;
using Wilson.ORMapper;
using EventLog = System.Diagnostics.EventLog;
using Csla.Validation;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Data.Properties;
using ValviVik.CribMaster.Util;
using System.Reflection;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using ConnectionDescriptor = ValviVik.CribMaster.Util.ConnectionDescriptor;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// Serializable business object bound to database key CNS. The Permission attributes map view,
	/// add, edit and delete to named rights, with add and edit sharing one right.
	/// </summary>
	[Serializable()]
    [DatabaseKey("CNS")]

    [DataObject(true)]
    [Permission(PermissionType.Delete, "Common Numbering System:Delete Common Number")]
    [Permission(PermissionType.View, "Common Numbering System:View")]
    [Permission(PermissionType.Add, "Common Numbering System:Edit Common Number")]
    [Permission(PermissionType.Edit, "Common Numbering System:Edit Common Number")]
	public class CommonItem : PersistBase<CommonItem>, IObjectHelper, IComparable<CommonItem>
	{
        /// <summary>
        /// Dependency property that resolves the minor ClassDef using ClassNo as its key.
        /// MinorClassDefObject reads through it.
        /// </summary>
        private static DependencyPropertyInfo<ClassDef, Int32?> MinorClassDefObjectProperty =
            (DependencyPropertyInfo<ClassDef, Int32?>)RegisterProperty<ClassDef>(new DependencyPropertyInfo<ClassDef, Int32?>("MinorClassDefObject"));

        /// <summary>
        /// Resolves the major ClassDef using MajorClassNo as its key, and MajorClassNo is itself
        /// taken from the minor class's ParentClassNo.
        /// </summary>
        private static DependencyPropertyInfo<ClassDef, Int32?> MajorClassDefObjectProperty =
            (DependencyPropertyInfo<ClassDef, Int32?>)RegisterProperty<ClassDef>(new DependencyPropertyInfo<ClassDef, Int32?>(" MajorClassDefObject"));

        /// <summary>
        /// Managed field holding the attribute value list. When the field is missing or null, the
        /// next read of ValueList loads the list again.
        /// </summary>
        private static PropertyInfo<CommonItemAttributeValueList> ValueListProperty =
            RegisterProperty<CommonItemAttributeValueList>(new PropertyInfo<CommonItemAttributeValueList>("ValueList"));

        /// <summary>
        /// Related child list of audit history rows, exposed read-only through AuditHistory.
        /// </summary>
        private static PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>> AuditHistoryProperty =
            RegisterProperty<WORMapperBusinessListBase<TableAuditHistory>>(new PropertyInfo<WORMapperBusinessListBase<TableAuditHistory>>("AuditHistory"));

        /// <summary>
        /// Primary key. GetPrimaryKeyValue returns it, and GetPrimaryKeyMember names it for the
        /// mapper as "_cINo".
        /// </summary>
        private int _cINo;
        private string _cINumber;
        private string _cIDescription1;
        private string _cIDescription2;
        private Int32? _classNo;
        /// <summary>
        /// The setters of the date fields pass the stored value through StripMilliseconds right
        /// after assigning it.
        /// </summary>
        private DateTime? _cIDateCreated;
        [ReadOnly(true)]
        private DateTime? _cIDateLastModified;
        private Int32? _cIRevision;
        /// <summary>
        /// Null and false both mean unlocked, because IsLocked tests only for true.
        /// </summary>
        private bool? _cILocked;
        /// <summary>
        /// Override flags for the number and each description. When a flag is false, the rules
        /// regenerate that field from the value list. When it is true, the typed value is kept. The
        /// SetOverrideOn* rules set these flags.
        /// </summary>
        private bool? _cINumberOvr;
        private bool? _cIDescription1Ovr;
        private bool? _cIDescription2Ovr;
        /// <summary>
        /// Plain mapped value. No code in this class reads or writes it apart from its property and
        /// the mapper indexer.
        /// </summary>
        private Int32? _cIGenSequence;
        /// <summary>
        /// Audit columns with internal setters. The mapper reads and writes them through the
        /// IObjectHelper indexer by field name.
        /// </summary>
        private DateTime? _commonitemAdddate;
        private string _commonitemAdduid;
        private DateTime? _commonitemUpdatedate;
        private string _commonitemUpdateuid;

        /// <summary>
        /// Assigns the CNS schema category to the retrieval base for CommonItem once, when the type
        /// is first used.
        /// </summary>
        static CommonItem()
        {
            RetrieveBase<CommonItem>._SchemaCategory = SchemaCategory.CNS;
        }

		#region Business Methods
		/// <summary>
		/// A new object starts with its created and last-modified times equal and revision 0, so
		/// the first save in UpdateEx raises the revision to 1.
		/// </summary>
		protected override void DataPortal_Create()
		{
            base.DataPortal_Create();
			CIDateCreated = DateTimeHelper.CurrentTime;
			CIDateLastModified = CIDateCreated;
			CIRevision = 0;	
		}

        /// <summary>
        /// If the caller's transaction belongs to a different database key, this object enlists in
        /// one for its own key, so the write goes to the CNS database. It then saves through
        /// UpdateEx.
        /// </summary>
        public override void Update(TransactionContext transaction)
        {
            if (!string.Equals(transaction.DatabaseKey, DatabaseKey))
                transaction = TransactionContext.Enlist(DatabaseKey, transaction);

            UpdateEx(transaction);
        }

        /// <summary>
        /// Delete applies the same enlistment rule as Update before handing off to the base delete.
        /// </summary>
        public override void Delete(TransactionContext transaction)
        {
            if (!string.Equals(transaction.DatabaseKey, DatabaseKey))
                transaction = TransactionContext.Enlist(DatabaseKey, transaction);

            base.Delete(transaction);
        }

        /// <summary>
        /// Save path: bump the revision, stamp the modified time, give new items their committed
        /// number, then run the base update. The base update persists whatever these properties
        /// hold at that moment, so these steps must run first.
        /// </summary>
        protected void UpdateEx(TransactionContext transaction)
        {
            INVENTRY parent = this.GetParent() as INVENTRY;

            bool isNew = IsNew;

            // A null revision stays null, and any other value rises by one. For example, a new
            // item saved for the first time goes from 0 to 1.
            CIRevision = (CIRevision == null ? (Int32?)null : CIRevision + 1);

            CIDateLastModified = DateTimeHelper.CurrentTime;

            // During an import, the number supplied by the import is kept. Otherwise a new item
            // gets a number generated with fCommit, rather than the fNew preview that
            // GenerateFieldsFromValues assigns while editing.
            if (!Util.ImportContext.IsImporting && this.IsNew)
                this.CINumber = ValueList.GenerateItemNumber(this, CommonItemAttributeValueList.GenerateFlags.fCommit);

            base.Update(transaction);

        }
        #region Parent dependency
        /// <summary>
        /// Minor ClassDef object referenced by the ClassNo property
        /// </summary>
        [Browsable(false)]
        public ClassDef MinorClassDefObject
        {
            get
            {
                // The lookup key is ClassNo, so changing ClassNo changes which ClassDef this
                // returns.
                return GetDependencyProperty<ClassDef, Int32?>(MinorClassDefObjectProperty, ClassNo); 
            }
        }

        /// <summary>
        /// Major ClassDef object referenced by the MajorClassNo property
        /// </summary>
        [Browsable(false)]
        public ClassDef MajorClassDefObject
        {
            get
            {
                return GetDependencyProperty<ClassDef, Int32?>(MajorClassDefObjectProperty, MajorClassNo);
            }
        }

        public Int32? MajorClassNo
        {
            get
            {
                // Returns 0 when MinorClassDefObject is null, for example when no class resolves.
                // Otherwise it returns that class's ParentClassNo.
                return MinorClassDefObject == null ? ((Int32?)0):MinorClassDefObject.ParentClassNo;
            }
        }

        private void OnClassNoChanged()
        {
        }


        /// <summary>
        /// The value list object corresponding to the one from the class.
        /// </summary>
        /// <remarks>
        /// If this is a new commonitem object, then it fetches a new list.
        /// Otherwise if a commonitem object is retrieved, then it fetches
        /// the list corresponding to the commonitem.
        /// </remarks>
        public CommonItemAttributeValueList ValueList
        {
            get
            {
                // string.Equals on two objects only tests the stored list for null here. A null
                // list means either never loaded or cleared by InvalidateValueList.
                if (!FieldManager.FieldExists(ValueListProperty) || 
                    string.Equals(ReadProperty(ValueListProperty), null))
                {
                    // A new item gets a fresh list for its class. A stored item gets the list
                    // saved under its CINo. A null ClassNo is passed as class 0.
                    LoadProperty(ValueListProperty,
                        (IsNew == true ?
                        CommonItemAttributeValueList.GetList(ClassNo ?? 0) :
                        CommonItemAttributeValueList.GetList(ClassNo ?? 0, CINo)));
                }
                return GetProperty(ValueListProperty);
            }
            set
            {
                // Assigning null here is how InvalidateValueList forces the next read to rebuild
                // the list from the current ClassNo and CINo.
                SetProperty(ValueListProperty, value);
            }
        }

        /// <summary>
        /// Invalidates the value list used by the commonitem object.
        /// </summary>
        /// <remarks>
        /// This causes the list to be refreshed once used the next time.
        /// </remarks>
        public void InvalidateValueList()
        {
            ValueList = null;
        }

        /// <summary>
        /// Only list changes from the value list itself are handled here, and list resets are
        /// excluded. Each such change regenerates CINumber and both descriptions, then re-runs the
        /// rules registered on ValueListProperty. Every change, including those from other
        /// children, still reaches the base afterwards.
        /// </summary>
        protected override void OnChildChanged(object source, System.ComponentModel.PropertyChangedEventArgs propertyArgs, System.ComponentModel.ListChangedEventArgs listArgs)
        {
            if (listArgs != null  )
            {

                // Reading ValueList in this comparison may load the list if it is not loaded yet.
                if ((source == ValueList) && (listArgs == null || listArgs.ListChangedType != ListChangedType.Reset))
                {
                    this.GenerateFieldsFromValues();
                    ValidationRules.CheckRules(ValueListProperty);
                } 
            }
            base.OnChildChanged(source, propertyArgs, listArgs);
        }
        

        /// <summary>
        /// Handlers that are kept out of serialization and out of undo snapshots. The add accessor
        /// routes most handlers here.
        /// </summary>
        [field:NonSerialized] [Csla.NotUndoable]
        private EventHandler _nonSerializableAttributeValueChangedHandlers;
        
        /// <summary>
        /// Handlers that travel with the object when it is serialized. They are still excluded from
        /// undo snapshots.
        /// </summary>
        [Csla.NotUndoable]
        private EventHandler _serializableAttributeValueChangedHandlers;

        /// <summary>
        /// Subscribers are split by their method. A method that is public and either static or
        /// declared on a serializable type goes to the serialized list. Every other handler goes to
        /// the non-serialized list, so serializing the object does not try to carry their targets.
        /// </summary>
        public event EventHandler AttributeValueChanged
        {
            add
            {
                if (value.Method.IsPublic && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
                    _serializableAttributeValueChangedHandlers = (EventHandler)Delegate.Combine(_serializableAttributeValueChangedHandlers, value);
                else
                    _nonSerializableAttributeValueChangedHandlers = (EventHandler)Delegate.Combine(_nonSerializableAttributeValueChangedHandlers, value);
            }
            remove
            {
                // Removal applies the same test as add, so a handler is removed from the same list
                // it was added to.
                if (value.Method.IsPublic && (value.Method.DeclaringType.IsSerializable || value.Method.IsStatic))
                    _serializableAttributeValueChangedHandlers = (EventHandler)Delegate.Remove(_serializableAttributeValueChangedHandlers, value);
                else
                    _nonSerializableAttributeValueChangedHandlers = (EventHandler)Delegate.Remove(_nonSerializableAttributeValueChangedHandlers, value);
            }
        }

        /// <summary>
        /// Raises AttributeValueChanged with one shared empty EventArgs. Non-serialized handlers
        /// run first, then serialized ones.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected void OnAttributeValueChanged()
        {
            EventArgs args = new EventArgs();

            if (_nonSerializableAttributeValueChangedHandlers != null)
                _nonSerializableAttributeValueChangedHandlers(this, args);

            if (_serializableAttributeValueChangedHandlers != null)
                _serializableAttributeValueChangedHandlers(this, args);
        }

        /// <summary>
        /// Get IsLocked property, which denotes whether the CommonItem is in lock down mode.
        /// </summary>
        /// <remarks>
        /// In lock down mode CommonItem cannot be deleted.
        /// </remarks>
        public bool IsLocked
        {
            get
            {
                return (CILocked == true);
            }
        }
        
        /// <summary>
        /// Returns a null CommonItem object.
        /// </summary>
        public static CommonItem GetNullCommonItem()
        {
            // Builds an instance with the protected parameterless constructor shown below rather
            // than through Create.
            return new CommonItem();
        }

        public bool LinkCINo
        {
            get
            {
                // Link flags are stored on the parent INVENTRY, not on this object. Without such a
                // parent the getter returns false and the setter does nothing. LinkDescription1
                // and LinkDescription2 below follow the same pattern.
                INVENTRY parent = (GetParent() as INVENTRY);
                if (parent != null)
                    return (parent.LinkCINumber == true);
                else
                    return false;
            }
            set
            {
                INVENTRY parent = (GetParent() as INVENTRY);
                if (parent != null)
                    parent.LinkCINumber = value;
            }
        }

        public bool LinkDescription1
        {
            get
            {
                INVENTRY parent = (GetParent() as INVENTRY);
                if (parent != null)
                    return (parent.LinkCIDescription1 == true);
                else
                    return false;
            }
            set
            {
                INVENTRY parent = (GetParent() as INVENTRY);
                if (parent != null)
                    parent.LinkCIDescription1 = value;
            }
        }

        public bool LinkDescription2
        {
            get
            {
                INVENTRY parent = (GetParent() as INVENTRY);
                if (parent != null)
                    return (parent.LinkCIDescription2 == true);
                else
                    return false;
            }
            set
            {
                INVENTRY parent = (GetParent() as INVENTRY);
                if (parent != null)
                    parent.LinkCIDescription2 = value;
            }
        } 

        private bool _isUpdating = false;

        public bool IsUpdating
        {
            get
            {
                return _isUpdating;
            }
            set
            {
                _isUpdating = value;
            }
        }
      

        /// <summary>
        /// Create a new common item from a specified common item.
        /// </summary>
        public static CommonItem CreateLikeCommonItem(CommonItem copiedCI,bool HasInventry)
        {
            //create and copy an empty common item
            CommonItem newCI = CommonItem.Create();

            // The descriptions and their override flags are copied only when HasInventry is true.
            // Otherwise the new item keeps the values Create gave it.
            if (HasInventry)
            {
                newCI.CIDescription1 = copiedCI.CIDescription1;

                newCI.CIDescription1Ovr = copiedCI.CIDescription1Ovr;

                newCI.CIDescription2 = copiedCI.CIDescription2;

                newCI.CIDescription2Ovr = copiedCI.CIDescription2Ovr;

            }

            // The class is copied before any values are added. That way the first read of
            // newCI.ValueList below loads a fresh list for the copied class rather than for class
            // 0.
            newCI.ClassNo = copiedCI.ClassNo;

            if (copiedCI.ValueList.Count > 0)
            {
                foreach (CommonItemAttributeValue valueorig in copiedCI.ValueList)
                {
                    
                    // Each value is re-created for the new item with its own cloned attribute
                    // value. The attribute definition and orphan flag are reused from the source
                    // value.
                    CommonItemAttributeValue newvalue = CommonItemAttributeValue.Create(valueorig.AttributeDefObject, valueorig.AttributeValueObject.CloneForCreate(),  valueorig.IsOrphan, newCI.CINo);
                    newCI.ValueList.Add(newvalue);
                }
            }

            return newCI;
        }


        /// <summary>
        /// Rebuilds the number and both descriptions from the value list. A new item gets an fNew
        /// number and a stored item an fRegenerate number. Assigning CINumber also runs
        /// OnCINumberChanged, which pushes the number to the parent.
        /// </summary>
        public void GenerateFieldsFromValues()
        {
            if (this.IsNew)
                CINumber = ValueList.GenerateItemNumber(this, CommonItemAttributeValueList.GenerateFlags.fNew);
            else
                CINumber = ValueList.GenerateItemNumber(this, CommonItemAttributeValueList.GenerateFlags.fRegenerate);
            CIDescription1 = ValueList.GenerateDescription1(this);
            CIDescription2 = ValueList.GenerateDescription2(this);
        }

        /// <summary>
        /// With no parent INVENTRY nothing happens. Otherwise the number always goes to the
        /// parent's CINumber, and also to its ItemNumber when LinkCINumber is true.
        /// </summary>
        private void OnCINumberChanged()
        {
            INVENTRY parent = (GetParent() as INVENTRY);
            if (!(parent == null)) 
            {
                parent.CINumber = CINumber;
                if ((parent.LinkCINumber == true))
                    parent.ItemNumber = CINumber;
            }
        }

        private void OnDesc1OvrChanged()
        {
            // Recomputes CIDescription1 from the value list and discards whatever was there.
            CIDescription1 = ValueList.GenerateDescription1(this);
        }

        private void OnDesc2OvrChanged()
        {
            CIDescription2 = ValueList.GenerateDescription2(this);
        }

        /// <summary>
        /// Uses fCommit, the same generation that UpdateEx applies to new items on save.
        /// </summary>
        private void SetIncrementalCINo()
        {
            CINumber = ValueList.GenerateItemNumber(this, CommonItemAttributeValueList.GenerateFlags.fCommit);
        }
 
        #endregion

        #endregion

        #region Validation Rules

        /// <summary>
        /// The number and each description carry two rules each. One keeps the parent in sync or
        /// checks uniqueness, and the other decides the override flag. The rules on the *Ovr
        /// properties work in reverse, regenerating the field when its flag is false.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();


            ValidationRules.AddRule<CommonItem>(UniqueName, "CINumber");

            // ClassNo must hold a value, so a null class fails this rule.
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<Int32>, "ClassNo");

            ValidationRules.AddRule<CommonItem>(SyncDescription1, "CIDescription1");

            ValidationRules.AddRule<CommonItem>(SyncDescription2, "CIDescription2");


            ValidationRules.AddRule<CommonItem>(GenerateCINumberOnChangeOverride, "CINumberOvr");

            ValidationRules.AddRule<CommonItem>(GenerateDescription1OnChangeOverride, "CIDescription1Ovr");

            ValidationRules.AddRule<CommonItem>(GenerateDescription2OnChangeOverride, "CIDescription2Ovr");

            ValidationRules.AddRule<CommonItem>(SetOverrideOnCINumber, "CINumber");

            ValidationRules.AddRule<CommonItem>(SetOverrideOnCIDescription1, "CIDescription1");

            ValidationRules.AddRule<CommonItem>(SetOverrideOnCIDescription2, "CIDescription2");
            
            
        }

        /// <summary>
        /// Always returns true. Its work is the side effect of copying CIDescription1 to the
        /// parent's Description1 when the parent links that field.
        /// </summary>
        protected static bool SyncDescription1(CommonItem target, RuleArgs e)
        {
            bool isvalid = true;
            INVENTRY parent = (target.GetParent() as INVENTRY);
            if (!(parent == null) && parent.LinkCIDescription1 == true)
            {
                parent.Description1 = target.CIDescription1;
            }
            return isvalid;

        }
        
        /// <summary>
        /// Same as SyncDescription1, but for CIDescription2 and the parent's LinkCIDescription2 and
        /// Description2.
        /// </summary>
        protected static bool SyncDescription2(CommonItem target, RuleArgs e)
        {

            bool isvalid = true;
            INVENTRY parent = (target.GetParent() as INVENTRY);
            if (!(parent == null) && parent.LinkCIDescription2 == true)
            {
                parent.Description2 = target.CIDescription2;
            }
            return isvalid;

        }


        /// <summary>
        /// Regenerates the number with fRegenerate only for a stored item whose CINumberOvr is
        /// exactly false. New items, and flags that are true or null, leave CINumber unchanged.
        /// </summary>
        protected static bool GenerateCINumberOnChangeOverride(CommonItem target, RuleArgs e)
        {
            bool isvalid = true;
            if (!target.IsNew && target.CINumberOvr == false)
                target.CINumber = target.ValueList.GenerateItemNumber(target, CommonItemAttributeValueList.GenerateFlags.fRegenerate);
            return isvalid;
        }

        /// <summary>
        /// Same condition as the number rule: a stored item whose CIDescription1Ovr is false gets
        /// CIDescription1 regenerated.
        /// </summary>
        protected static bool GenerateDescription1OnChangeOverride(CommonItem target, RuleArgs e)
        {
            bool isvalid = true;
            if (!target.IsNew && target.CIDescription1Ovr == false)
                target.CIDescription1 =  target.ValueList.GenerateDescription1(target);
            return isvalid;
        }

        /// <summary>
        /// Has no IsNew test, so whenever CIDescription2Ovr is false, CIDescription2 is regenerated
        /// for new and stored items alike.
        /// </summary>
        protected static bool GenerateDescription2OnChangeOverride(CommonItem target, RuleArgs e)
        {
            bool isvalid = true;
            if (target.CIDescription2Ovr == false)
                target.CIDescription2 = target.ValueList.GenerateDescription2(target);
            return isvalid;
        }






        /// <summary>
        /// Compares the current number with what the value list computes: fNew for a new item,
        /// fRegenerate for a stored one. A difference sets CINumberOvr to true and a match sets it
        /// to false. For example, if the list computes A-100 and A-200 is typed, the flag becomes
        /// true, and typing A-100 again clears it. Null numbers and imports are skipped, so
        /// imported flags stay as loaded.
        /// </summary>
        protected static bool SetOverrideOnCINumber(CommonItem target, RuleArgs e)
        {
            bool isvalid = true;
            if (target.CINumber != null && !Util.ImportContext.IsImporting)
            {
                if (target.IsNew && !(target.CINumber == target.ValueList.ComputeItemNumber(target, CommonItemAttributeValueList.GenerateFlags.fNew)))
                    target.CINumberOvr = true;
                else if (!target.IsNew && !(target.CINumber == target.ValueList.ComputeItemNumber(target, CommonItemAttributeValueList.GenerateFlags.fRegenerate)))
                    target.CINumberOvr = true;

                else
                    target.CINumberOvr = false;
            }
            return isvalid;
        }

        /// <summary>
        /// Only ever sets CIDescription1Ovr to true when the description differs from the generated
        /// one. A matching description leaves the flag as it was. Null descriptions and imports are
        /// skipped.
        /// </summary>
        protected static bool SetOverrideOnCIDescription1(CommonItem target, RuleArgs e)
        {

            bool isvalid = true;
            if (target.CIDescription1 != null && !Util.ImportContext.IsImporting)
            {
                if (target.CIDescription1 != target.ValueList.GenerateDescription1(target))
                    target.CIDescription1Ovr = true;
            }
            return isvalid;
        }
        /// <summary>
        /// Same behaviour as SetOverrideOnCIDescription1, applied to CIDescription2 and its
        /// override flag.
        /// </summary>
        protected static bool SetOverrideOnCIDescription2(CommonItem target, RuleArgs e)
        {

            bool isvalid = true;
            if (target.CIDescription2 != null  && !Util.ImportContext.IsImporting)
            {
                if (target.CIDescription2 != target.ValueList.GenerateDescription2(target))
                    target.CIDescription2Ovr = true;
            }
            return isvalid;

        }

        /// <summary>
        /// Counts other items in the same class that look alike. The match is on attribute values
        /// when the value list yields a search filter, and otherwise on both descriptions. Any
        /// match makes the rule fail. The CNS DuplicateAttributesOption setting decides between an
        /// error severity and a warning severity.
        /// </summary>
        protected static bool BlockLikeAttributes(CommonItem target, RuleArgs e)
        {
            bool isvalid = true;
            bool blockDuplicateOption = CNSSettingsCache.Get("CNS", "DuplicateAttributesOption", false);
            SQLFilterBuilder filterBuilder = new SQLFilterBuilder();
            filterBuilder.AppendFormat("CLASSNO={0}", target.ClassNo);


            // A new item has no stored row yet, so only a stored item has to exclude its own CINo
            // from the count.
            if (!target.IsNew)
            {
                filterBuilder.AppendWhereSQL("AND", "CINO<>{0}", target.CINo); 
            }



            SQLFilterBuilder attributeValueSearchFilter;
            AttributeDef.SetSearchFilter(target.ValueList, out attributeValueSearchFilter, "COMMONITEM", true, true);

            if (!attributeValueSearchFilter.IsEmpty)
            {
                filterBuilder.AppendWhereSQL("AND", attributeValueSearchFilter);
            }
            else
            {
                // An empty description is matched as NULL. For example, Description1 "Drill" with
                // an empty Description2 adds CIDescription1={0} and CIDescription2 IS NULL to the
                // class filter.
                if (!string.IsNullOrEmpty(target.CIDescription1))
                    filterBuilder.AppendWhereSQL("AND", "CIDescription1={0}", target.CIDescription1);
                else
                    filterBuilder.AppendWhereSQL("AND", "CIDescription1 IS NULL");
                if (!string.IsNullOrEmpty(target.CIDescription2))
                    filterBuilder.AppendWhereSQL("AND", "CIDescription2={0}", target.CIDescription2);
                else
                    filterBuilder.AppendWhereSQL("AND", "CIDescription2 IS NULL");
            }

            int duplicates = CommonItem.Count(filterBuilder.GetFilterString(), filterBuilder.Parameters);


            if (duplicates > 0)
            {
                isvalid = false;
                // With blocking on, the message is formatted with the number of duplicates found.
                if (blockDuplicateOption)
                {
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_DUPITEMFOUNDBLOCK, duplicates);
                    e.Severity = RuleSeverity.Error;
                }
                else
                {
                    e.Severity = RuleSeverity.Warning;
                    e.Description = string.Format(ValviVik.CribMaster.Data.Properties.Resource.IDS_MSG_DUPITEMFOUND, 0);
                }
            }
            e.Severity = blockDuplicateOption ? RuleSeverity.Error : RuleSeverity.Warning;

            return isvalid;

        }

        /// <summary>
        /// Add the table's referential integrity checking rules.
        /// </summary>
        /// <remarks>
        /// This method is called only by the real CommonItem object.
        /// The NULL object does not have to worry about this method.
        /// </remarks>
        private static void AddClassReferentialIntegrityRules()
        {
                // Deleting a common item sets CINo to null on inventory rows that reference it.
                // Attribute values that reference it through AttributeCINo, and transfer rows that
                // reference it through CINo, are deleted with it.
                IMPLEMENT_RELATEDTABLEEX("Inventry", "CINo", IntegrityRule.DRT_NULLIFYREF);

                //late binded commonitem table referenced from attributeValue table as attributecino
                IMPLEMENT_RELATEDTABLEEX("AttributeValue", "AttributeCINo", IntegrityRule.DRT_DELETEREF);

                //late binded commonitem table referenced from transfers as cino
                IMPLEMENT_RELATEDTABLEEX("Transfers", "CINo", IntegrityRule.DRT_DELETEREF);
        }
        /// <summary>
        /// Instance hook called by the base, which registers the same static rule set.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules(); 
        }

        internal static void AddCNSRefIntRules()
        {
            // Rules are registered only when the CNS module is enabled. It also needs a connection
            // descriptor for the CNS schema category that exists and is not of the EMAIL type.
            bool enabled = GlobalSettingsCache.Get("CNS", "Enable", false);
            if (enabled)
            {
                ConnectionDescriptor config = Cfg.GetConnectionDescriptor(SchemaCategory.CNS.ToString());
                if (config!=null  &&  config.DescriptorType != ConnectionDescriptor.DescriptorTypeEnum.EMAIL)
            {
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(AttributeDef));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(AttributeType));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(ClassDef));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(CommonItem));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(AttributeValue));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(AttributeValue));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(AttributeValueList));
                Csla.WORMapper.Util.ReferentialIntegrityRules.AddClassReferentialIntegrityRules(typeof(ClassKeyword));
            }
                     
                    
        }
        }

        #endregion

        #region Data Properties

        /// <summary>
        /// The key is set only from inside this assembly. As in every setter below, the changing
        /// and changed events fire only when the new value differs.
        /// </summary>
        [ReadOnly(true)]
        [DataObjectField(true, true)]
        [DisplayColumn("No.", 3)]
        public int CINo
        {
            get
            {
                return _cINo;
            }
            internal set
            {
                if (_cINo != value)
                {
                    OnPropertyChanging("CINo", _cINo, "_cINo");
                    _cINo = value;
                    OnPropertyChanged("CINo");
                }
            }
        }

        /// <summary>
        /// After the usual changing, assign and changed sequence, OnCINumberChanged pushes the new
        /// number to the parent INVENTRY.
        /// </summary>
        [DisplayColumn("C.N.S. #", 0)]
        public string CINumber
        {
            get
            {
                return _cINumber;
            }
            set
            {
                if (_cINumber != value)
                {
                    OnPropertyChanging("CINumber", _cINumber, "_cINumber");
                    _cINumber = value;
                    OnPropertyChanged("CINumber");
                    OnCINumberChanged();
                }
            }
        }

        /// <summary>
        /// Syncing to the parent for this field happens in the SyncDescription1 rule, not in the
        /// setter.
        /// </summary>
        [DisplayColumn("Description", 1)]
        public string CIDescription1
        {
            get
            {
                return _cIDescription1;
            }
            set
            {
                if (_cIDescription1 != value)
                {
                    OnPropertyChanging("CIDescription1", _cIDescription1, "_cIDescription1");
                    _cIDescription1 = value;
                    OnPropertyChanged("CIDescription1");
                }
            }
        }

        [DisplayColumn("Description2", 2)]
        public string CIDescription2
        {
            get
            {
                return _cIDescription2;
            }
            set
            {
                if (_cIDescription2 != value)
                {
                    OnPropertyChanging("CIDescription2", _cIDescription2, "_cIDescription2");
                    _cIDescription2 = value;
                    OnPropertyChanged("CIDescription2");
                }
            }
        }

        public Int32? ClassNo
        {
            get
            {
                return _classNo;
            }
            // After assigning, OnClassNoChanged is called. ClassNo also keys MinorClassDefObject
            // and the next load of ValueList.
            set
            {
                if (_classNo != value)
                {
                    OnPropertyChanging("ClassNo", _classNo, "_classNo");
                    _classNo = value;
                    OnPropertyChanged("ClassNo");
                    OnClassNoChanged();
                }
            }
        }

        public DateTime? CIDateCreated
        {
            get
            {
                return _cIDateCreated;
            }
            // The new value is compared and assigned first, then normalized in place by
            // StripMilliseconds before the changed event fires.
            set
            {
                if (_cIDateCreated != value)
                {
                    OnPropertyChanging("CIDateCreated", _cIDateCreated, "_cIDateCreated");
                    _cIDateCreated = value;
                    Util.Utilities.StripMilliseconds(ref _cIDateCreated);
                    OnPropertyChanged("CIDateCreated");
                }
            }
        }

        public DateTime? CIDateLastModified
        {
            get
            {
                return _cIDateLastModified;
            }
            set
            {
                if (_cIDateLastModified != value)
                {
                    OnPropertyChanging("CIDateLastModified", _cIDateLastModified, "_cIDateLastModified");
                    _cIDateLastModified = value;
                    Util.Utilities.StripMilliseconds(ref _cIDateLastModified);
                    OnPropertyChanged("CIDateLastModified");
                }
            }
        }

        /// <summary>
        /// UpdateEx only increments a revision that has a value, so a null here remains null
        /// through saves.
        /// </summary>
        public Int32? CIRevision
        {
            get
            {
                return _cIRevision;
            }
            set
            {
                if (_cIRevision != value)
                {
                    OnPropertyChanging("CIRevision", _cIRevision, "_cIRevision");
                    _cIRevision = value;
                    OnPropertyChanged("CIRevision");
                }
            }
        }

        public bool? CILocked
        {
            get
            {
                return _cILocked;
            }
            set
            {
                if (_cILocked != value)
                {
                    OnPropertyChanging("CILocked", _cILocked, "_cILocked");
                    _cILocked = value;
                    OnPropertyChanged("CILocked");
                }
            }
        }

        public bool? CINumberOvr
        {
            get
            {
                return _cINumberOvr;
            }
            set
            {
                if (_cINumberOvr != value)
                {
                    OnPropertyChanging("CINumberOvr", _cINumberOvr, "_cINumberOvr");
                    _cINumberOvr = value;
                    OnPropertyChanged("CINumberOvr");
                }
            }
        }

        public bool? CIDescription1Ovr
        {
            get
            {
                return _cIDescription1Ovr;
            }
            set
            {
                if (_cIDescription1Ovr != value)
                {
                    OnPropertyChanging("CIDescription1Ovr", _cIDescription1Ovr, "_cIDescription1Ovr");
                    _cIDescription1Ovr = value;
                    OnPropertyChanged("CIDescription1Ovr");
                }
            }
        }

        public bool? CIDescription2Ovr
        {
            get
            {
                return _cIDescription2Ovr;
            }
            set
            {
                if (_cIDescription2Ovr != value)
                {
                    OnPropertyChanging("CIDescription2Ovr", _cIDescription2Ovr, "_cIDescription2Ovr");
                    _cIDescription2Ovr = value;
                    OnPropertyChanged("CIDescription2Ovr");
                }
            }
        }

        public Int32? CIGenSequence
        {
            get
            {
                return _cIGenSequence;
            }
            set
            {
                if (_cIGenSequence != value)
                {
                    OnPropertyChanging("CIGenSequence", _cIGenSequence, "_cIGenSequence");
                    _cIGenSequence = value;
                    OnPropertyChanged("CIGenSequence");
                }
            }
        }

        [ReadOnly(true)]
        public DateTime? CommonitemAdddate
        {
            get
            {
                return _commonitemAdddate;
            }
            // Internal setter, so only code in this assembly can assign the audit values. The
            // mapper bypasses it through the indexer.
            internal set
            {
                if (_commonitemAdddate != value)
                {
                    OnPropertyChanging("CommonitemAdddate", _commonitemAdddate, "_commonitemAdddate");
                    _commonitemAdddate = value;
                    Util.Utilities.StripMilliseconds(ref _commonitemAdddate);
                    OnPropertyChanged("CommonitemAdddate");
                }
            }
        }

        [ReadOnly(true)]
        public string CommonitemAdduid
        {
            get
            {
                return _commonitemAdduid;
            }
            internal set
            {
                if (_commonitemAdduid != value)
                {
                    OnPropertyChanging("CommonitemAdduid", _commonitemAdduid, "_commonitemAdduid");
                    _commonitemAdduid = value;
                    OnPropertyChanged("CommonitemAdduid");
                }
            }
        }

        [ReadOnly(true)]
        public DateTime? CommonitemUpdatedate
        {
            get
            {
                return _commonitemUpdatedate;
            }
            internal set
            {
                if (_commonitemUpdatedate != value)
                {
                    OnPropertyChanging("CommonitemUpdatedate", _commonitemUpdatedate, "_commonitemUpdatedate");
                    _commonitemUpdatedate = value;
                    Util.Utilities.StripMilliseconds(ref _commonitemUpdatedate);
                    OnPropertyChanged("CommonitemUpdatedate");
                }
            }
        }

        [ReadOnly(true)]
        public string CommonitemUpdateuid
        {
            get
            {
                return _commonitemUpdateuid;
            }
            internal set
            {
                if (_commonitemUpdateuid != value)
                {
                    OnPropertyChanging("CommonitemUpdateuid", _commonitemUpdateuid, "_commonitemUpdateuid");
                    _commonitemUpdateuid = value;
                    OnPropertyChanged("CommonitemUpdateuid");
                }
            }
        }

        #endregion

        #region Construction and Mapping

        /// <summary>
        /// Empty protected constructor, used by GetNullCommonItem.
        /// </summary>
        protected CommonItem()
        {
        }

        public CommonItem(bool startTracking)
            : base(startTracking)
        {
        }

        public override object GetPrimaryKeyValue()
        {
            return _cINo;
        }

        protected override string GetPrimaryKeyMember()
        {
            return "_cINo";
        }

        /// <summary>
        /// Field-level access for the mapper, keyed by private field name rather than property
        /// name. Loading and saving therefore bypass the setters, along with their change events,
        /// parent sync and StripMilliseconds.
        /// </summary>
        object IObjectHelper.this[string memberName]
        {
            get
            {
                switch (memberName)
                {
                    case "_cINo": return _cINo;
                    case "_cINumber": return _cINumber;
                    case "_cIDescription1": return _cIDescription1;
                    case "_cIDescription2": return _cIDescription2;
                    case "_classNo": return _classNo;
                    case "_cIDateCreated": return _cIDateCreated;
                    case "_cIDateLastModified": return _cIDateLastModified;
                    case "_cIRevision": return _cIRevision;
                    case "_cILocked": return _cILocked;
                    case "_cINumberOvr": return _cINumberOvr;
                    case "_cIDescription1Ovr": return _cIDescription1Ovr;
                    case "_cIDescription2Ovr": return _cIDescription2Ovr;
                    case "_cIGenSequence": return _cIGenSequence;
                    case "_commonitemAdddate": return _commonitemAdddate;
                    case "_commonitemAdduid": return _commonitemAdduid;
                    case "_commonitemUpdatedate": return _commonitemUpdatedate;
                    case "_commonitemUpdateuid": return _commonitemUpdateuid;
                    default:
                        // An unknown name throws. A field added to the mapping needs a case in
                        // both get and set.
                        throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
                }
            }
            set
            {
                // While loading, nulls are ignored and the field keeps its current value. For
                // example, a null for _cINo never reaches the (int) cast, which would throw on
                // unboxing null.
                if (value == null && IsLoading)
                    return;

                switch (memberName)
                {
                    case "_cINo": _cINo = (int)value; break;
                    case "_cINumber": _cINumber = (string)value; break;
                    case "_cIDescription1": _cIDescription1 = (string)value; break;
                    case "_cIDescription2": _cIDescription2 = (string)value; break;
                    case "_classNo": _classNo = (Int32?)value; break;
                    case "_cIDateCreated": _cIDateCreated = (DateTime?)value; break;
                    case "_cIDateLastModified": _cIDateLastModified = (DateTime?)value; break;
                    case "_cIRevision": _cIRevision = (Int32?)value; break;
                    case "_cILocked": _cILocked = (bool?)value; break;
                    case "_cINumberOvr": _cINumberOvr = (bool?)value; break;
                    case "_cIDescription1Ovr": _cIDescription1Ovr = (bool?)value; break;
                    case "_cIDescription2Ovr": _cIDescription2Ovr = (bool?)value; break;
                    case "_cIGenSequence": _cIGenSequence = (Int32?)value; break;
                    case "_commonitemAdddate": _commonitemAdddate = (DateTime?)value; break;
                    case "_commonitemAdduid": _commonitemAdduid = (string)value; break;
                    case "_commonitemUpdatedate": _commonitemUpdatedate = (DateTime?)value; break;
                    case "_commonitemUpdateuid": _commonitemUpdateuid = (string)value; break;
                    default:
                        throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
                }
            }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        public WORMapperBusinessListBase<TableAuditHistory> AuditHistory
        {
            get
            {
                // The list is fetched through GetRelatedChildList each time the property is read.
                return GetRelatedChildList<TableAuditHistory>(AuditHistoryProperty);
            }
        }

        /// <summary>
        /// Orders items by CINo alone. For example, 5 compared with 9 gives -1, and two unsaved
        /// items with equal keys compare as 0.
        /// </summary>
        public int CompareTo(CommonItem other)
        {
            int result;
            if (_cINo == other._cINo)
                result = 0;
            else if (_cINo > other._cINo)
                result = 1;
            else
                result = -1;
            return result;
        }

        #endregion
    }
}
