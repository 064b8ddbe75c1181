/*
 * Represents an inventory record bound to the "WH" database key and identified by site number plus
 * item number. The static constructor sets the schema category on RetrieveBase<INVENTRY> before
 * any instance exists. Member-name hooks let the mapper read and write the private site number,
 * and any other name is passed to the base class.
 */
using System;
using Csla.WORMapper.Util;

namespace ValviVik.CribMaster.Data
{
    [Serializable(), DatabaseKey("WH")]
    public class WHInventry : INVENTRY
    {
        static WHInventry() 
        { 
            RetrieveBase<INVENTRY>._SchemaCategory = SchemaCategory.WH; 
        }        
        int _siteNo;


        protected override object GetIdValue()
        {
            // With site 3 and item "A1", the ID is "3,A1".
            return this._siteNo.ToString() + "," + this.ItemNumber;
        }

        public override bool CanWriteProperty(string propertyName)
        {
            // Every property reports as not writable.
            return false;
        }

        public int SiteNo
        {
            get
            {
                return this._siteNo;
            }
        }

        protected override object IObjectHelperUnknownGet(string memberName)
        {
            if (memberName == "_siteNo")
                return this._siteNo;
            return base.IObjectHelperUnknownGet(memberName);
        }

        protected override void IObjectHelperUnknownSet(string memberName, object o)
        {
            // A value that is not a boxed int makes the cast throw.
            if (memberName == "_siteNo")
                this._siteNo = (int)o;
            else
                base.IObjectHelperUnknownSet(memberName, o);
        }
    }
}
