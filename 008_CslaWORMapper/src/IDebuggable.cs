/*
 * Lets callers print and check the edit levels of an object and its children.
 */
namespace Csla.WORMapper
{
    public interface IDebuggable
    {
        void DebugOutputEditLevel();
        bool DebugParentEditLevelMatchesChildren();
        int DebugGetEditLevel { get; }
    }
}
