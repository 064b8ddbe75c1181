/*
 * Contract with one parameterless method for rechecking an object's rules.
 */
namespace Csla.WORMapper.Util
{
    public interface IRecheckRules
    {
        void RecheckRules ();
    }
}
