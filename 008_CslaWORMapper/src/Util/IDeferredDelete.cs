/*
 * Exposes a read-write flag that marks an object for deferred deletion.
 */
namespace Csla.WORMapper.Util
{
    public interface IDeferredDelete
    {
        bool DeferredDelete { get; set; }
    }
}
