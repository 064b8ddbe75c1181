/*
 * Maps a property to a field name and an integer ordinal.
 */
namespace Csla.WORMapper.Util
{
    public interface IFieldMappedProperty
    {
        string FieldName { get; }
        int Ordinal { get; }
    }
}
