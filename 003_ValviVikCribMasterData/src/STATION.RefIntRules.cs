using Csla.WORMapper.Util;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
    public partial class STATION
    {
        /// <summary>
        /// The tables whose rows name a bin (its CribBin), with what deleting or renaming the bin
        /// does to them; the bin's child lists (pending orders, order lines, transactions, FIFO
        /// layers, serials, linked files) are read through these.
        /// </summary>
        private static void AddClassReferentialIntegrityRules()
        {
            IMPLEMENT_RELATEDTABLEEX("PendingOrder", "CribBin", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("PODetail", "CribBin", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("Trans", "CribBin", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("BinFIFO", "BinFIFOCribBin", IntegrityRule.DRT_DELETEREF);
            IMPLEMENT_RELATEDTABLEEX("ItemSerial", "CribBin", IntegrityRule.DRT_NULLIFYREF);
            IMPLEMENT_RELATEDTABLEEX("LinkedFiles", "KeyName\nTableType=" + (int)LinkedTableTypes.Bin, IntegrityRule.DRT_DELETEREF);
        }

        protected override void AddReferentialIntegrityRules()
        {
            AddClassReferentialIntegrityRules();
        }
    }
}
