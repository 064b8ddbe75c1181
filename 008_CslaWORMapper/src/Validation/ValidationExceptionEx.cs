using System;
using Csla.Validation;
using Csla.Core;
using System.Diagnostics;
using System.Configuration;

namespace Csla.WORMapper.Validation
{
    /// <summary>
    /// Exception indicating broken rules on a BusinessBase object exists.
    /// </summary>
    [Serializable]
    public class ValidationExceptionEx : ValidationException
    {
        /// <summary>
        /// Read once per process. It is on unless the setting is exactly "false" (case-sensitive),
        /// and a missing setting counts as on.
        /// </summary>
        internal static readonly bool UseValidateExceptionEx = !"false".Equals(ConfigurationManager.AppSettings["EnableValidateExceptionEx"]);
        /// <summary>
        /// Off unless the setting is exactly "true", and a missing setting counts as off.
        /// </summary>
        private static readonly bool _includeObjectIdentity = "true".Equals(ConfigurationManager.AppSettings["ExceptionIncludeID"]);
        private object _businessObject;

        /// <summary>
        /// Gets the CSLA object that generated this exception.
        /// </summary>
        public object BusinessObject
        {
            get { return _businessObject; }
        }

        /// <summary>
        /// Creates an instance of the exception.
        /// </summary>
        public ValidationExceptionEx(BusinessBase businessObject, string message)
            : base(message)
        {
            _businessObject = businessObject;
        }

        /// <summary>
        /// Creates an instance of the exception.
        /// </summary>
        /// <param name="businessObject">The BusinessBase object.</param>
        /// <remarks>
        /// A message describing the broken rules is automatically
        /// generated.
        /// </remarks>
        public ValidationExceptionEx(BusinessBase businessObject)
            : this(businessObject, GetMessage(businessObject))
        {
            _businessObject = businessObject;
        }

        /// <summary>
        /// Creates an instance of the exception.
        /// </summary>
        /// <param name="businessObject">The CSLA Editable object.</param>
        /// <param name="message">The exception message.</param>
        public ValidationExceptionEx(object businessObject, string message)
            : base(message)
        {
            _businessObject = businessObject;
        }

        /// <summary>
        /// Message order: the object's own error-severity broken rules first. If there are none,
        /// the first broken child object's rules are used. If the message is still empty, a generic
        /// line names the object and its type.
        /// </summary>
        private static string GetMessage(BusinessBase businessObject)
        {
            if (businessObject != null)
            {
                string s = businessObject.BrokenRulesCollection.ToString(RuleSeverity.Error);
                if (string.IsNullOrEmpty(s))
                {
                    // Only the first broken object is reported, so any other broken objects don't
                    // appear in the message.
                    BrokenObjectsCollection boc = BrokenObjectsCollection.Create(businessObject, RuleSeverity.Error);
                    if (boc.Count > 0)
                    {
                        s = boc[0].BrokenRulesCollection.ToString(RuleSeverity.Error);
                        // Identity is attached to the object whose rules are reported, which here
                        // is the child, not the root.
                        if (_includeObjectIdentity)
                            s = AppendObjectIdentity(boc[0], s);
                    }
                }
                else
                {
                    if (_includeObjectIdentity)
                        s = AppendObjectIdentity(businessObject, s);
                }
                if (string.IsNullOrEmpty(s))
                    s = string.Format("Object '{0}' of type '{1}' is invalid and cannot be saved", 
                        businessObject.ToString(), businessObject.GetType().Name);               

                return s;
            }
            else
            {
                // A null object fails this assertion in debug builds and yields an empty message
                // in release builds.
                Debug.Assert(false);
                return string.Empty;
            }
        }

        private static string AppendObjectIdentity(object broken, string message)
        {
            // Appends " [TypeName:ToString()]", for example "Name required. [Order:42]".
            return message + string.Format(" [{0}:{1}]", broken.GetType().Name, broken.ToString());
        }

        /// <summary>
        /// Creates an instance of the exception with an inner exception.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="ex">The inner exception.</param>
        /// <param name="businessObject">The object that generated this exception.</param>
        public ValidationExceptionEx(string message, Exception ex, object businessObject)
            : base(message, ex)
        {
            _businessObject = businessObject;
        }

        /// <summary>
        /// Used by serialization mechanism to transmit exceptions
        /// back to client.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        protected ValidationExceptionEx(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The key must match the one written in GetObjectData. The stored object must itself
            // be serializable for the round trip.
            _businessObject = info.GetValue("_businessObject", typeof(object));
        }
        /// <summary>
        /// Used by serialization mechanism to transmit exceptions
        /// back to client.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming content.</param>
        [System.Security.Permissions.SecurityPermission(
        System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true),
        System.Security.Permissions.SecurityPermission(
        System.Security.Permissions.SecurityAction.LinkDemand,
        Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("_businessObject", _businessObject);
        }
    }
}
