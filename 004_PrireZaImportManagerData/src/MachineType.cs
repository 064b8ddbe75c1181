using System;
using System.Data.SqlClient;
using Wilson.ORMapper;

using Csla;
using Csla.Validation;
using PrireZa.ImportManager.Data;
using System.ComponentModel;
using Csla.WORMapper;
using Csla.Core;

namespace PrireZa.ImportManager.Data
{
    #region Class definition
    /// <summary>
    /// MachineType object.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DataObject(true)]
    [Csla.WORMapper.Util.DatabaseKey("Pending")]
    public class MachineType : ValviVik.CribMaster.Data.PersistBase<MachineType>, Csla.WORMapper.INameValueBase<
        Int16, System.String>, Wilson.ORMapper.IObjectHelper, IComparable<MachineType>
    {
        #region INameValueBase<TKeyType,TValueType> Members

        /// <summary>
        /// Returns this instance as a Csla.NameValueListBase<TKeyType,TValueType>.NameValuePair.
        /// </summary>
        /// <returns>Csla.NameValueListBase<TKeyType,TValueType>.NameValuePair</returns>
        public Csla.NameValueListBase<short,string>.NameValuePair ToNameValuePair()
        {
            // The byte key is widened to short to fit the name-value pair; this never loses data,
            // since every byte fits in a short.
            return new Csla.NameValueListBase<short,string>.NameValuePair((short)this._machineNo, this._machineDescription);
        }
        #endregion



        #region parent / child protected data members
        private byte _machineNo;
        private String _machineDescription;
        #endregion

        #region Referential Integrity

        private static void AddClassReferentialIntegrityRules()
        {
            
            // Deleting a MachineType is rejected while any Machine still refers to it.
            WORMapperBusinessBase<MachineType>
                .AddRefIntRule(typeof(Machine), "MachineType", Csla.WORMapper.Util.IntegrityRule.DRT_REQUIRED);
        }


        /// <summary>
        /// Add referential integrity rules.This method will check if any objects are related via foreign key to this object.
        /// </summary>
        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
			
			
        }

        #endregion
	
        #region Public Properties
        /// <summary>
        /// Gets or sets the value for the MachineNo objects data member
        /// </summary> 
        [DataObjectField(true, false)]
        [ReadOnly(true)]
        public byte MachineNo   
        { 
            get
            { return this._machineNo; }
            internal set
            {
                if (this._machineNo != value)
                {                    
					this.OnPropertyChanging("MachineNo", this._machineNo, "_machineNo");
                     this._machineNo = value;
                     this.OnPropertyChanged("MachineNo");					
                }
            }
        }
        /// <summary>
        /// Gets or sets the value for the MachineDescription objects data member
        /// </summary> 
        [ReadOnly(true)]
        public String MachineDescription   
        { 
            get
            { return this._machineDescription; }
            internal set
            {
                if (this._machineDescription != value)
                {                    
					this.OnPropertyChanging("MachineDescription", this._machineDescription, "_machineDescription");
                     this._machineDescription = value;
                     this.OnPropertyChanged("MachineDescription");					
                }
            }
        }
        #endregion
	
        	
        #region Constructors
        /// <summary>
        /// Must use static factory method to create a new instance.
        /// </summary>
        protected MachineType() : base()
        { }
        #endregion
    
        #region PrimaryKeyMethods
        /// <summary>
        /// Gets the primary key.
        /// </summary>
        public override Object GetPrimaryKeyValue()
        {
            return _machineNo;
        }

        /// <summary>
        /// Returns the name of the Primary Key property.
        /// </summary>
        /// <returns>The name of the Primary Key member.</returns>
        protected override string GetPrimaryKeyMember()
        {
            // The mapper uses the field name, not the property name; it must match the case label
            // in the IObjectHelper indexer.
            return "_machineNo";
        }

        #endregion
        
        #region IObjectHelper Members

         /// <summary>
         /// The mapper reads and writes the fields directly by name through this indexer, so it
         /// skips the change notifications raised by the property setters.
         /// </summary>
         object IObjectHelper.this[string memberName]
        {
        
            get
            {
                switch (memberName)
                {
                    case "_machineNo":
                        return this._machineNo;
                    case "_machineDescription":
                        return this._machineDescription;
                    default:
                        throw new Exception(
                            string.Format(
                                "Mapping: IObjectHelper Get is missing member case {0}"
                            ,memberName));
                }
            }
                       
            set
            {
                // A null value is ignored while loading, so the field keeps its default value.
                // Outside loading, a null value for _machineNo throws when it is cast to byte.
                if (value == null && this.IsLoading)
                    return;
                
                switch (memberName)
                {
                    case "_machineNo":
                        // The stored value must already be a byte; unboxing any other numeric type
                        // throws.
                        this._machineNo = (byte)value;
                        break;
                    case "_machineDescription":
                        this._machineDescription = (String)value;
                        break;
                    default:
                        throw new Exception(
                            string.Format(
                                "Mapping: IObjectHelper Set is missing member case {0}"
                            ,memberName));
                }
            }
        }
        #endregion

        #region IComparable<MachineType> Members

        /// <summary>
        /// Compares the MachineType type to another MachineType type based on its Primary Key.
        /// </summary>
        /// <param name="other">MachineType type to compare this instance to.</param>
        public int CompareTo(MachineType other)
        {
            // Passing a null other throws, since no check is made for null.
            if (this.MachineNo < other.MachineNo)
                return - 1;
            else if (this.MachineNo > other.MachineNo)
                return 1;
            else
                return 0;
        }

        #endregion
    }
    #endregion
}
