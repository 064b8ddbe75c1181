// Stand-in for CSLA .NET (Csla assembly): the data portal, run locally in-process. Every call
// creates or takes the object, runs its DataPortal_* (or Child_*) method with the matching
// criteria type, raises the portal events and marks the object new/old. The remote proxies of
// the real library are not carried: whatever CslaDataPortalProxy says, calls run here.
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Csla.Server;

namespace Csla
{
    public enum DataPortalOperations { Create, Fetch, Update, Delete, Execute }

    public class DataPortalEventArgs : EventArgs
    {
        public DataPortalEventArgs(Server.DataPortalContext dataPortalContext, Type objectType, DataPortalOperations operation)
            : this(dataPortalContext, objectType, operation, null) { }

        public DataPortalEventArgs(Server.DataPortalContext dataPortalContext, Type objectType, DataPortalOperations operation, Exception exception)
        {
            DataPortalContext = dataPortalContext;
            ObjectType = objectType;
            Operation = operation;
            Exception = exception;
        }

        public Server.DataPortalContext DataPortalContext { get; private set; }
        public Type ObjectType { get; private set; }
        public DataPortalOperations Operation { get; private set; }
        public Exception Exception { get; private set; }
    }

    /// <summary>Raised by the data portal when the business method failed.</summary>
    [Serializable]
    public class DataPortalException : Exception
    {
        private readonly object _businessObject;

        public DataPortalException(string message, object businessObject) : base(message)
        {
            _businessObject = businessObject;
        }

        public DataPortalException(string message, Exception ex, object businessObject) : base(message, ex)
        {
            _businessObject = businessObject;
        }

        protected DataPortalException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        public object BusinessObject { get { return _businessObject; } }

        /// <summary>The exception the business method threw.</summary>
        public Exception BusinessException
        {
            get
            {
                Exception ex = InnerException;
                while (ex is TargetInvocationException || ex is DataPortalException)
                {
                    if (ex.InnerException == null) break;
                    ex = ex.InnerException;
                }
                return ex;
            }
        }
    }

    public static class DataPortal
    {
        public class GetDataPortalProxyEventArgs : EventArgs
        {
            public GetDataPortalProxyEventArgs(Type objectType) { ObjectType = objectType; }
            public Type ObjectType { get; private set; }
            public bool ForceLocal { get; set; }
        }

        public delegate void GetDataPortalProxyEventHandler(object sender, GetDataPortalProxyEventArgs e);

        /// <summary>Asked before each call which portal serves the type (every call runs locally here).</summary>
        public static event GetDataPortalProxyEventHandler OnGetDataPortalEvent;

        public static event Action<DataPortalEventArgs> DataPortalInvoke;

        public static event Action<DataPortalEventArgs> DataPortalInvokeComplete;

        #region Public API

        public static T Create<T>() { return (T)Create(typeof(T), null); }

        public static T Create<T>(object criteria) { return (T)Create(typeof(T), criteria); }

        public static object Create(Type objectType, object criteria)
        {
            return Run(objectType, DataPortalOperations.Create, null, obj =>
            {
                (obj as IDataPortalTarget)?.MarkNew();
                InvokeRoot(obj, DataPortalOperations.Create, "DataPortal_Create", CriteriaArgs(obj, "DataPortal_Create", criteria));
                return obj;
            });
        }

        public static T Fetch<T>() { return (T)Fetch(typeof(T), null); }

        public static T Fetch<T>(object criteria) { return (T)Fetch(typeof(T), criteria); }

        public static object Fetch(Type objectType, object criteria)
        {
            return Run(objectType, DataPortalOperations.Fetch, null, obj =>
            {
                (obj as IDataPortalTarget)?.MarkOld();
                InvokeRoot(obj, DataPortalOperations.Fetch, "DataPortal_Fetch", CriteriaArgs(obj, "DataPortal_Fetch", criteria));
                return obj;
            });
        }

        public static T Update<T>(T obj) { return (T)Update((object)obj); }

        public static object Update(object obj)
        {
            if (obj is ICloneable cloneable && !(obj is CommandBase) && ApplicationContext.AutoCloneOnUpdate)
                obj = cloneable.Clone();
            bool isCommand = obj is CommandBase;
            return Run(obj.GetType(), isCommand ? DataPortalOperations.Execute : DataPortalOperations.Update, obj, target =>
            {
                var dpt = target as IDataPortalTarget;
                var op = isCommand ? DataPortalOperations.Execute : DataPortalOperations.Update;
                if (isCommand)
                    InvokeRoot(target, op, "DataPortal_Execute", new object[0]);
                else if (target is Core.BusinessBase bb)
                {
                    if (bb.IsDeleted)
                    {
                        if (!bb.IsNew)
                            InvokeRoot(target, op, "DataPortal_DeleteSelf", new object[0]);
                        dpt.MarkNew();
                    }
                    else
                    {
                        InvokeRoot(target, op, bb.IsNew ? "DataPortal_Insert" : "DataPortal_Update", new object[0]);
                        dpt.MarkOld();
                    }
                }
                else
                    InvokeRoot(target, op, "DataPortal_Update", new object[0]);
                return target;
            });
        }

        public static T Execute<T>(T obj) where T : CommandBase { return (T)Update(obj); }

        public static void Delete(object criteria)
        {
            Type objectType = criteria is CriteriaBase cb ? cb.ObjectType : criteria.GetType().DeclaringType;
            Delete(objectType, criteria);
        }

        public static void Delete<T>(object criteria) { Delete(typeof(T), criteria); }

        private static void Delete(Type objectType, object criteria)
        {
            Run(objectType, DataPortalOperations.Delete, null, obj =>
            {
                InvokeRoot(obj, DataPortalOperations.Delete, "DataPortal_Delete", new[] { criteria });
                return obj;
            });
        }

        /// <summary>Creates a child object and runs its Child_Create with the parameters.</summary>
        public static T CreateChild<T>(params object[] parameters)
        {
            object obj = Activator.CreateInstance(typeof(T), true);
            var target = obj as IDataPortalTarget;
            target?.MarkAsChild();
            target?.MarkNew();
            InvokeChild(obj, DataPortalOperations.Create, "Child_Create", parameters ?? new object[0]);
            return (T)obj;
        }

        /// <summary>Creates a child object and runs its Child_Fetch with the parameters.</summary>
        public static T FetchChild<T>(params object[] parameters)
        {
            object obj = Activator.CreateInstance(typeof(T), true);
            var target = obj as IDataPortalTarget;
            target?.MarkAsChild();
            target?.MarkOld();
            InvokeChild(obj, DataPortalOperations.Fetch, "Child_Fetch", parameters ?? new object[0]);
            return (T)obj;
        }

        /// <summary>Saves a child through its Child_Insert/Child_Update/Child_DeleteSelf.</summary>
        public static void UpdateChild(object child, params object[] parameters)
        {
            var target = child as IDataPortalTarget;
            parameters = parameters ?? new object[0];
            if (child is Core.BusinessBase bb)
            {
                if (bb.IsDeleted)
                {
                    if (!bb.IsNew)
                        InvokeChild(child, DataPortalOperations.Update, "Child_DeleteSelf", parameters);
                    target.MarkNew();
                }
                else if (bb.IsDirty)
                {
                    InvokeChild(child, DataPortalOperations.Update, bb.IsNew ? "Child_Insert" : "Child_Update", parameters);
                    target.MarkOld();
                }
            }
            else
                InvokeChild(child, DataPortalOperations.Update, "Child_Update", parameters);
        }

        #endregion

        #region Running

        private static object Run(Type objectType, DataPortalOperations operation, object existing, Func<object, object> body)
        {
            OnGetDataPortalEvent?.Invoke(null, new GetDataPortalProxyEventArgs(objectType));
            var context = new DataPortalContext(ApplicationContext.User, false);
            var args = new DataPortalEventArgs(context, objectType, operation);
            DataPortalInvoke?.Invoke(args);
            var oldLocation = ApplicationContext.LogicalExecutionLocation;
            ApplicationContext.SetLogicalExecutionLocation(ApplicationContext.LogicalExecutionLocations.Server);
            object obj = existing;
            try
            {
                if (obj == null)
                    obj = Activator.CreateInstance(objectType, true);
                object result = body(obj);
                DataPortalInvokeComplete?.Invoke(args);
                return result;
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                InspectException(objectType, obj, operation, inner);
                throw new DataPortalException(string.Format("DataPortal.{0} failed ({1})", operation, inner.Message), inner, obj);
            }
            finally
            {
                ApplicationContext.SetLogicalExecutionLocation(oldLocation);
            }
        }

        /// <summary>
        /// The arguments for a root method: the criteria; with none, no argument when the object
        /// has the parameterless form, else a null criteria.
        /// </summary>
        private static object[] CriteriaArgs(object obj, string method, object criteria)
        {
            if (criteria != null)
                return new[] { criteria };
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
                if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Any(m => m.Name == method && m.GetParameters().Length == 0))
                    return new object[0];
            return new object[] { null };
        }

        private static void InspectException(Type objectType, object businessObject, DataPortalOperations operation, Exception ex)
        {
            string inspector = ConfigurationManager.AppSettings["CslaDataPortalExceptionInspector"];
            if (string.IsNullOrEmpty(inspector))
                return;
            var instance = (IDataPortalExceptionInspector)Activator.CreateInstance(Type.GetType(inspector, true));
            // The criteria argument is always null in this stub. CSLA hands the inspector the
            // criteria of the failed call.
            instance.InspectException(objectType, businessObject, null, operation.ToString(), ex);
        }

        private static void InvokeRoot(object obj, DataPortalOperations operation, string method, object[] args)
        {
            var target = obj as IDataPortalTarget;
            var e = new DataPortalEventArgs(new DataPortalContext(ApplicationContext.User, false), obj.GetType(), operation);
            try
            {
                target?.DataPortal_OnDataPortalInvoke(e);
                CallMethod(obj, method, args);
                target?.DataPortal_OnDataPortalInvokeComplete(e);
            }
            catch (Exception ex)
            {
                target?.DataPortal_OnDataPortalException(e, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
                throw;
            }
        }

        private static void InvokeChild(object obj, DataPortalOperations operation, string method, object[] args)
        {
            var target = obj as IDataPortalTarget;
            var e = new DataPortalEventArgs(new DataPortalContext(ApplicationContext.User, false), obj.GetType(), operation);
            try
            {
                target?.Child_OnDataPortalInvoke(e);
                CallMethod(obj, method, args);
                target?.Child_OnDataPortalInvokeComplete(e);
            }
            catch (Exception ex)
            {
                Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                target?.Child_OnDataPortalException(e, inner);
                if (inner != ex)
                    throw inner;
                throw;
            }
        }

        /// <summary>Calls the method of that name whose parameters take the arguments, the most specific first.</summary>
        internal static void CallMethod(object obj, string methodName, object[] args)
        {
            MethodInfo best = null;
            int bestScore = int.MaxValue;
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != args.Length)
                        continue;
                    int score = 0;
                    bool ok = true;
                    for (int i = 0; i < ps.Length && ok; i++)
                    {
                        if (args[i] == null)
                            ok = !ps[i].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[i].ParameterType) != null;
                        else if (!ps[i].ParameterType.IsInstanceOfType(args[i]))
                            ok = false;
                        else
                            score += Distance(args[i].GetType(), ps[i].ParameterType);
                    }
                    if (ok && score < bestScore)
                    {
                        best = m;
                        bestScore = score;
                    }
                }
            }
            if (best == null)
                throw new NotImplementedException(string.Format("{0}.{1}({2}) not implemented", obj.GetType().Name, methodName,
                    string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name))));
            best.Invoke(obj, args);
        }

        private static int Distance(Type from, Type to)
        {
            if (to.IsInterface)
                return 50;
            int d = 0;
            for (Type t = from; t != null && t != to; t = t.BaseType)
                d++;
            return d;
        }

        #endregion
    }
}

namespace Csla.Server
{
    /// <summary>Context of one data portal call.</summary>
    [Serializable]
    public class DataPortalContext
    {
        public DataPortalContext(System.Security.Principal.IPrincipal principal, bool isRemotePortal)
        {
            Principal = principal;
            IsRemotePortal = isRemotePortal;
        }

        public System.Security.Principal.IPrincipal Principal { get; private set; }
        public bool IsRemotePortal { get; private set; }
    }

    /// <summary>What the data portal calls on the object it serves.</summary>
    public interface IDataPortalTarget
    {
        void MarkAsChild();
        void MarkNew();
        void MarkOld();
        void DataPortal_OnDataPortalInvoke(DataPortalEventArgs e);
        void DataPortal_OnDataPortalInvokeComplete(DataPortalEventArgs e);
        void DataPortal_OnDataPortalException(DataPortalEventArgs e, Exception ex);
        void Child_OnDataPortalInvoke(DataPortalEventArgs e);
        void Child_OnDataPortalInvokeComplete(DataPortalEventArgs e);
        void Child_OnDataPortalException(DataPortalEventArgs e, Exception ex);
    }

    /// <summary>Sees every exception a business method throws, before the portal wraps it
    /// (type named by appSettings CslaDataPortalExceptionInspector).</summary>
    public interface IDataPortalExceptionInspector
    {
        void InspectException(Type objectType, object businessObject, object criteria, string methodName, Exception ex);
    }
}
