/*
 * Reports whether an object can be deleted and returns a message through an out parameter.
 */
namespace Csla.WORMapper.Validation
{
    public interface ICheckDeleteConstraint
    {
        bool CanDeleteObject (out string message);

    }
}
