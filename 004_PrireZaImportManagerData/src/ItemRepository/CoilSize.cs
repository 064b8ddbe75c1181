/*
 * Lists three coil size choices as an enum whose implicit values are 0, 1 and 2 in declaration
 * order.
 */
namespace PrireZa.ImportManager.Data.ItemRepository {
    using System;
    using Wilson.ORMapper;
    using PrireZa.ImportManager.Data.SolGenSizeCalculations;
    using PrireZa.ImportManager.Data.Interfaces;

    public enum CoilSize {
        Single,
        Large,
        Dual
    }
}
