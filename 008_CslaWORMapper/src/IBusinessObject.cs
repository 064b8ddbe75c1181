/*
 * Interfaces the mapper's objects and lists expose: IBusinessObject joins CSLA's editing, undo,
 * status and edit-level contracts with the broken-rules list, IChild reaches a parent,
 * IDirtyObject reports dirtiness, and IBusinessObjectCollection gives indexed item and state
 * access.
 */
using Csla.Core;
using Csla.Validation;
using Csla;
using Csla.WORMapper.Util;

namespace Csla.WORMapper
{
    public interface IBusinessObject
        : IEditableBusinessObject,Csla.Core.IBusinessObject, ISupportUndo, ITrackStatus, Csla.WORMapper.Util.ISyncEditLevel
    {
        /// <summary>
        /// Returns a collection of broken business rules
        /// </summary>
        BrokenRulesCollection BrokenRulesCollection { get; }
    }
    public interface IChild
    {
        object GetParent();
        bool IsChild { get; }
    }
    public interface IDirtyObject
    {
        bool IsDirtyProperty(bool bIncludeChildren);
    }

    public interface IBusinessObjectCollection
    {
        IBusinessObject this[int nIndex] { get; }

        bool IsDirty { get;  }
        bool IsValid { get; }
        int Count { get; }
    }
}
