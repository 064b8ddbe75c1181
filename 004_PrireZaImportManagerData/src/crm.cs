/*
 * Defines two status enums backed by short with explicit values, so the stored codes stay fixed
 * even if members are reordered.
 */
using Wilson.ORMapper;
using PrireZa.ImportManager.Data.ItemRepository;
using Interfaces = PrireZa.ImportManager.Data.Interfaces;
namespace PrireZa.ImportManager.Data {
    public enum PendingRecStatuses : short {
        New = 0,
        Valid = 1,
        Broken = 2,
        Imported = 3
    }

    public enum SalesItemStatuses : short {
        New = 0,
        Match = 1,
        Multiple = 2,
        NotFound = 3
    }
}
