// Stand-in for CSLA .NET (Csla assembly): read-only objects, commands, criteria, the principal
// base class and the web-service data portal proxy types.
using System;
using System.Collections.Generic;
using Csla.Core;
using Csla.Core.FieldManager;
using Csla.Server;

namespace Csla
{
    /// <summary>A read-only business object with managed properties.</summary>
    [Serializable]
    public abstract class ReadOnlyBase<T> : IReadOnlyObject, IDataPortalTarget, IManageProperties, ICloneable
        where T : ReadOnlyBase<T>
    {
        private FieldDataManager _fieldManager;

        protected static PropertyInfo<P> RegisterProperty<P>(PropertyInfo<P> info)
        {
            return PropertyInfoManager.RegisterProperty(typeof(T), info);
        }

        public static PropertyInfo<P> RegisterProperty<P>(Type objectType, PropertyInfo<P> info)
        {
            return PropertyInfoManager.RegisterProperty(objectType, info);
        }

        protected FieldDataManager FieldManager
        {
            get { return _fieldManager ?? (_fieldManager = new FieldDataManager(GetType())); }
        }

        /// <summary>
        /// In this stub every property is readable, so GetProperty never falls back to the default
        /// value. CSLA's ReadOnlyBase checks the type's authorization rules and returns false for a
        /// property the user may not read.
        /// </summary>
        public virtual bool CanReadProperty(string propertyName) { return true; }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo)
        {
            return CanReadProperty(propertyInfo.Name) ? ReadProperty(propertyInfo) : propertyInfo.DefaultValue;
        }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo, P field)
        {
            return CanReadProperty(propertyInfo.Name) ? field : propertyInfo.DefaultValue;
        }

        protected object GetProperty(IPropertyInfo propertyInfo)
        {
            return CanReadProperty(propertyInfo.Name) ? ReadProperty(propertyInfo) : propertyInfo.DefaultValue;
        }

        protected P ReadProperty<P>(PropertyInfo<P> propertyInfo)
        {
            return (P)FieldManager.GetOrCreateFieldData(propertyInfo).Value;
        }

        protected object ReadProperty(IPropertyInfo propertyInfo)
        {
            return FieldManager.GetOrCreateFieldData(propertyInfo).Value;
        }

        protected void LoadProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            FieldManager.LoadFieldData(propertyInfo, newValue);
        }

        protected void LoadProperty(IPropertyInfo propertyInfo, object newValue)
        {
            FieldManager.LoadFieldData(propertyInfo, newValue);
        }

        bool IManageProperties.HasManagedProperties { get { return FieldManager.HasFields; } }
        List<IPropertyInfo> IManageProperties.GetManagedProperties() { return FieldManager.GetRegisteredProperties(); }
        object IManageProperties.ReadProperty(IPropertyInfo propertyInfo) { return ReadProperty(propertyInfo); }
        void IManageProperties.LoadProperty(IPropertyInfo propertyInfo, object newValue) { LoadProperty(propertyInfo, newValue); }

        protected virtual object GetIdValue() { return null; }

        public override bool Equals(object obj)
        {
            if (obj is T other)
            {
                object id = GetIdValue();
                return id == null ? ReferenceEquals(this, obj) : id.Equals(other.GetIdValue());
            }
            return false;
        }

        public override int GetHashCode()
        {
            object id = GetIdValue();
            return id == null ? base.GetHashCode() : id.GetHashCode();
        }

        public override string ToString()
        {
            object id = GetIdValue();
            return id == null ? base.ToString() : id.ToString();
        }

        public virtual T Clone() { return (T)ObjectCloner.Clone(this); }

        object ICloneable.Clone() { return Clone(); }

        protected virtual void DataPortal_Fetch(object criteria) { throw new NotSupportedException("Invalid operation - fetch not allowed"); }
        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        void IDataPortalTarget.MarkAsChild() { }
        void IDataPortalTarget.MarkNew() { }
        void IDataPortalTarget.MarkOld() { }
        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { DataPortal_OnDataPortalInvoke(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { DataPortal_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { DataPortal_OnDataPortalException(e, ex); }
        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }
    }

    /// <summary>A command run on the server side of the data portal (DataPortal_Execute).</summary>
    [Serializable]
    public abstract class CommandBase : ICommandObject, IDataPortalTarget
    {
        protected virtual void DataPortal_Execute() { throw new NotSupportedException("Invalid operation - execute not allowed"); }
        protected virtual void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        protected virtual void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }

        void IDataPortalTarget.MarkAsChild() { }
        void IDataPortalTarget.MarkNew() { }
        void IDataPortalTarget.MarkOld() { }
        void IDataPortalTarget.DataPortal_OnDataPortalInvoke(DataPortalEventArgs e) { DataPortal_OnDataPortalInvoke(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e) { DataPortal_OnDataPortalInvokeComplete(e); }
        void IDataPortalTarget.DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex) { DataPortal_OnDataPortalException(e, ex); }
        void IDataPortalTarget.Child_OnDataPortalInvoke(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalInvokeComplete(DataPortalEventArgs e) { }
        void IDataPortalTarget.Child_OnDataPortalException(DataPortalEventArgs e, Exception ex) { }
    }

    /// <summary>Criteria that name the business type they fetch.</summary>
    [Serializable]
    public abstract class CriteriaBase
    {
        private Type _objectType;

        protected CriteriaBase() { }

        protected CriteriaBase(Type type) { _objectType = type; }

        public Type ObjectType
        {
            get { return _objectType; }
            protected set { _objectType = value; }
        }
    }
}

namespace Csla.Security
{
    /// <summary>Base class of a custom principal.</summary>
    [Serializable]
    public class BusinessPrincipalBase : System.Security.Principal.IPrincipal
    {
        private readonly System.Security.Principal.IIdentity _identity;

        protected BusinessPrincipalBase(System.Security.Principal.IIdentity identity) { _identity = identity; }

        public virtual System.Security.Principal.IIdentity Identity { get { return _identity; } }

        public virtual bool IsInRole(string role) { return false; }
    }

    /// <summary>Per-property and per-method authorization of a business object.</summary>
    public interface IAuthorizeReadWrite
    {
        bool CanReadProperty(string propertyName);
        bool CanWriteProperty(string propertyName);
        bool CanExecuteMethod(string methodName);
    }
}

namespace Csla.WebServiceHost
{
    /// <summary>Client proxy of the web-service data portal host.</summary>
    public class WebServicePortal : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
    }
}

namespace Csla.DataPortalClient
{
    /// <summary>Data portal proxy for the web-service host. Calls are served by the local portal
    /// here; the proxy only hands out the configured web-service client.</summary>
    public class WebServicesProxy
    {
        protected virtual WebServiceHost.WebServicePortal GetPortal()
        {
            var portal = new WebServiceHost.WebServicePortal();
            if (ApplicationContext.DataPortalUrl != null)
                portal.Url = ApplicationContext.DataPortalUrl.ToString();
            return portal;
        }

        public bool IsServerRemote { get { return true; } }
    }
}
