// Stand-in for CSLA .NET (Csla assembly): the Csla.Core interfaces that business objects,
// lists and the data portal share.
using System;
using System.Collections.Generic;

namespace Csla.Core
{
    /// <summary>Marks every CSLA business object.</summary>
    public interface IBusinessObject { }

    /// <summary>An object whose state can be copied, undone and accepted level by level.</summary>
    public interface IUndoableObject : IBusinessObject
    {
        int EditLevel { get; }
        void CopyState(int parentEditLevel, bool parentBindingEdit);
        void UndoChanges(int parentEditLevel, bool parentBindingEdit);
        void AcceptChanges(int parentEditLevel, bool parentBindingEdit);
    }

    public interface ISupportUndo
    {
        void BeginEdit();
        void CancelEdit();
        void ApplyEdit();
    }

    public interface ITrackStatus
    {
        bool IsValid { get; }
        bool IsSelfValid { get; }
        bool IsDirty { get; }
        bool IsSelfDirty { get; }
        bool IsDeleted { get; }
        bool IsNew { get; }
    }

    public interface IParent
    {
        void RemoveChild(IEditableBusinessObject child);
        void ApplyEditChild(IEditableBusinessObject child);
    }

    public interface IEditableBusinessObject : IBusinessObject, ISupportUndo, IUndoableObject, ITrackStatus
    {
        int EditLevelAdded { get; set; }
        void DeleteChild();
        void SetParent(IParent parent);
    }

    public interface IEditableCollection : IBusinessObject, ISupportUndo, IUndoableObject, ITrackStatus
    {
        void RemoveChild(IEditableBusinessObject child);
        void SetParent(IParent parent);
    }

    public interface IReadOnlyObject : IBusinessObject { }

    public interface IReadOnlyCollection : IBusinessObject { }

    public interface ICommandObject : IBusinessObject { }

    public interface ISavable
    {
        object Save();
        void SaveComplete(object newObject);
        event EventHandler<SavedEventArgs> Saved;
    }

    [Serializable]
    public class SavedEventArgs : EventArgs
    {
        public SavedEventArgs(object newObject) { NewObject = newObject; }
        public object NewObject { get; private set; }
    }

    /// <summary>Metadata of a registered (managed) property.</summary>
    public interface IPropertyInfo
    {
        string Name { get; }
        Type Type { get; }
        string FriendlyName { get; }
        object DefaultValue { get; }
        FieldManager.IFieldData NewFieldData(string name);
        int Index { get; set; }
    }

    /// <summary>Access to the managed properties of an object, for loaders.</summary>
    public interface IManageProperties
    {
        bool HasManagedProperties { get; }
        List<IPropertyInfo> GetManagedProperties();
        object ReadProperty(IPropertyInfo propertyInfo);
        void LoadProperty(IPropertyInfo propertyInfo, object newValue);
    }
}
