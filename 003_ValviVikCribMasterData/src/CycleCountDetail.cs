/*
 * Represents one counted serial item in a crib bin, with the date it was counted, and prepares
 * those rows when a cycle count of a station's bin begins. InitForSerialItemCount runs the nested
 * Initializer through the data portal with one transaction context. Initializer makes sure the bin
 * has an ItemInventory row and deletes detail rows counted before the count's start date. When the
 * cache's AutoUpdateSerialIDOption is set, it also copies recently counted serials in from
 * ITEMSERIAL. Persistence reads and writes fields through the IObjectHelper indexer by private
 * field name.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla;
using Utilities = ValviVik.CribMaster.Data.Util.Utilities;
using Csla.Validation;
using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Util;
using ValviVik.CribMaster.Data.Util;
#endregion

namespace ValviVik.CribMaster.Data
{
    [Serializable]
    [DataObject(true)]
    public class CycleCountDetail : PersistBase<CycleCountDetail>, IObjectHelper, IComparable<CycleCountDetail>
    {
        /// <summary>
        /// Use this to initialize detail records in-line with currently retrieved CC data.
        /// </summary>
        [Serializable()]
        private class Initializer : TransactionalCommand<Initializer, STATION, bool>
        {
            public static bool InitForSerialItemCount(STATION s)
            {
                Initializer execCommand = CreateCommand(s, SchemaCategory.Base.ToString());
                // The result is read from the object the portal returns, not from execCommand,
                // because the portal can hand back a different instance that carries the value set
                // during Execute.
                return Csla.DataPortal.Execute<Initializer>(execCommand)._arg2;
            }

            protected override void Execute(TransactionContext context)
            {
                // The start date of the current count bounds both the delete and the insert below.
                CycleCountStatisticsObj statsobj = _arg.GetCycleCountStatisticsObject(true);
                DateTime dateStarted = statsobj.BeginDate;
                var cribBin = _arg.CribBin;
                int? count = context.GetScalar<int>("SELECT COUNT(*) FROM ITEMINVENTORY WHERE CRIBBIN = {0}", cribBin);
                // A null count is treated as zero. Only then is an ItemInventory row created from
                // the station and saved in the same context, and the result flag set true;
                // otherwise the flag is not set here.
                if (count.GetValueOrDefault() == 0)
                {
                    ItemInventory iii = ItemInventory.Create(_arg);
                    iii.Update(context);
                    _arg2 = true;
                }

                //clear out any records that are too old.
                Delete(context, "CRIBBIN = {0} AND DATECOUNTED < {1}", cribBin, dateStarted);

                // Runs only when the option is set and nonzero; a null option counts as off. Older
                // rows for the bin were already deleted, so the NOT IN check sees only rows from
                // this count. A serial with a row from before the start date and a DATELASTCOUNT
                // after it loses that row and gets a new one whose DATECOUNTED equals its
                // DATELASTCOUNT.
                if ((statsobj.CacheObject.AutoUpdateSerialIDOption ?? 0) != 0)
                    //automatically insert a record for each that has been counted since the start date
                    //AND is not already present in the database
                    context.ExecuteCommand<CycleCountDetail>("INSERT INTO CYCLECOUNTDETAIL(SERIALID, CRIBBIN, DATECOUNTED) SELECT SERIALID, CRIBBIN, DATELASTCOUNT FROM ITEMSERIAL WHERE " + ItemSerial.BinQuantityStatusFilter + " AND CRIBBIN={0} AND DATELASTCOUNT >= {1} AND SERIALID NOT IN (SELECT SERIALID FROM CYCLECOUNTDETAIL WHERE CRIBBIN={0})", cribBin, dateStarted);
            }

        }

        #region Property Definitions

        [ReadOnly(true), DataObjectField(true, true)]
        public int CycleCountDetailNo
        {
            get { return this._cycleCountDetailNo; }
            internal set
            {
               // The key setter is internal. Like every setter here, it raises no events when the
               // value is unchanged.
               if ( this._cycleCountDetailNo != value )
               {
                  OnPropertyChanging("CycleCountDetailNo", this._cycleCountDetailNo, "_cycleCountDetailNo");
                  this._cycleCountDetailNo = value;
                  OnPropertyChanged("CycleCountDetailNo");
               }
            }
        }

        public string CribBin
        {
            get { return this._cribBin; }
            set
            {
               if ( this._cribBin != value )
               {
                  OnPropertyChanging("CribBin", this._cribBin, "_cribBin");
                  this._cribBin = value;
                  OnPropertyChanged("CribBin");
               }
            }
        }

        public string SerialID
        {
            get { return this._serialID; }
            set
            {
               if ( this._serialID != value )
               {
                  OnPropertyChanging("SerialID", this._serialID, "_serialID");
                  this._serialID = value;
                  OnPropertyChanged("SerialID");
               }
            }
        }

        public DateTime? DateCounted
        {
            get { return this._dateCounted; }
            set
            {
               if ( this._dateCounted != value )
               {
                  OnPropertyChanging("DateCounted", this._dateCounted, "_dateCounted");
                  this._dateCounted = value;
                  // Stripped after the change comparison and before notification, so stored dates
                  // and listeners both get whole seconds only.
                  Utilities.StripMilliseconds(ref this._dateCounted);
                  OnPropertyChanged("DateCounted");
               }
            }
        }

        private int _cycleCountDetailNo;
        private string _cribBin;
        private string _serialID;
        private DateTime? _dateCounted;
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the detail records based on a STATION object.
        /// 
        /// Returns true if the the ItemInventory table was initialized, because the CRIBBIN was not present 
        /// prior to initialization.
        /// </summary>
        public static bool InitForSerialItemCount(STATION s)
        {
            return Initializer.InitForSerialItemCount(s);
        }

        #endregion
        #region Constructors

        protected CycleCountDetail() { }

        /// <summary>
        /// used for deserialization
        /// </summary>
        public CycleCountDetail(bool startTracking)
            : base(startTracking)
        {
        }
        #endregion

        #region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A detail is valid only with a serial ID, a bin and a count date. DateCounted is
            // nullable, so a separate rule checks that it holds a value.
            ValidationRules.AddRule(CommonRules.StringRequired, "SerialID");
            ValidationRules.AddRule(CommonRules.StringRequired, "CribBin");
            ValidationRules.AddRule(CustomRules.ValueRequiredForNullableField<DateTime>, "DateCounted");
        }
        #endregion

        #region IObjectHelper

        /// <summary>
        /// The key value and the member name refer to the same field, and that name matches a case
        /// of the indexer.
        /// </summary>
        public override object GetPrimaryKeyValue() { return this._cycleCountDetailNo; }

        protected override string GetPrimaryKeyMember() { return "_cycleCountDetailNo"; }

        object IObjectHelper.this[string memberName]
        {
           get
           {
              switch ( memberName )
              {
                case "_cycleCountDetailNo": return this._cycleCountDetailNo;
                case "_cribBin": return this._cribBin;
                case "_serialID": return this._serialID;
                case "_dateCounted": return this._dateCounted;
                default: throw new Exception(string.Format("Mapping: IObjectHelper Get is missing member case {0}", memberName));
              }
           }
           set
           {
              // A null arriving during loading is skipped. Each case returns instead of using
              // break, with the same effect, and an unknown name throws.
              if ( value == null && IsLoading )
                 return;
              switch ( memberName )
              {
                case "_cycleCountDetailNo": this._cycleCountDetailNo = (int) value; return;
                case "_cribBin": this._cribBin = (string) value; return;
                case "_serialID": this._serialID = (string) value; return;
                case "_dateCounted": this._dateCounted = (DateTime?) value; return;
                default: throw new Exception(string.Format("Mapping: IObjectHelper Set is missing member case {0}", memberName));
              }
           }
        }

        #endregion

        #region IComparable

        public int CompareTo(CycleCountDetail other)
        {
            // Orders by detail number, ascending. For numbers 7 and 2 the result is 1. A null
            // other throws.
            if (CycleCountDetailNo == other.CycleCountDetailNo)
                return 0;
            if (CycleCountDetailNo > other.CycleCountDetailNo)
                return 1;

            return -1;
        }
        #endregion
    }
}
