/*
 * Probes whether a mapped entity type can be queried against its table and keeps the outcome as a
 * read-only business object. Create calls the type's static GetFirst with the filter 1=0, a
 * condition no row satisfies, and records either success or the innermost exception message. The
 * validation rule on ObjectName then turns a failure message into an error. The database key
 * defaults to the base class's key unless an override is set.
 */
using System;
using Csla.Validation;
using System.Reflection;
using Csla.WORMapper;
using Wilson.ORMapper;
using ValviVik.CribMaster.Data.Util;
using ValviVik.CribMaster.Util;

namespace ValviVik.CribMaster.Data.Schema
{
    [Serializable]
    public class SchemaCheck: TransactionableObject<SchemaCheck>
    {
        private bool _success;
        private string _objectName = string.Empty;
        private string _message = string.Empty;
        private string _databaseKey = string.Empty;
     

        private SchemaCheck()
        { }

        /// <summary>
        /// Property order matters here. Success is set before Message because changing Message
        /// re-runs the ObjectName rule. Had Message been set to OK while Success was still false,
        /// the rule would already have recorded an error.
        /// </summary>
        internal static SchemaCheck Create(string objectName, Type type, string databaseKey)
        {
            SchemaCheck check = new SchemaCheck();
            // The name is stored in upper case whatever the casing in the mapping.
            check.ObjectName = objectName.ToUpperInvariant();
            check.OverrideDatabaseKey = databaseKey;

            try
            {
                // GetFirst is looked up as a public static method on the type or its base classes.
                // Any exception, including one raised because the call fails, lands in the catch.
                object any = MethodCaller.CallMethod(type, "GetFirst", 
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy, "1=0");
                check.Success = true;
                check.Message = "OK";
            }
            catch (Exception ex)
            {
                check.Success = false;
                // Walks to the innermost exception so the message names the root cause rather than
                // an outer wrapping exception.
                for (; ex.InnerException != null; ex = ex.InnerException) ;
                check.Message = ex.Message;
            }

            return check;
        }



        public string ObjectName
        {
            get
            {
                CanReadProperty("ObjectName", true);
                return _objectName;
            }
            internal set
            {
                CanWriteProperty("ObjectName", true);
                if (!string.Equals(_objectName, value))
                {
                    _objectName = value;
                    PropertyHasChanged("ObjectName");
                }
            }
        }

        public bool Success
        {
            get
            {
                CanReadProperty("Success", true);
                return _success;
            }
            internal set
            {
                CanWriteProperty("Success", true);
                if (!_success.Equals(value))
                {
                    _success = value;
                    PropertyHasChanged("Success");
                }
            }
        }

        public string Message
        {
            get
            {
                CanReadProperty("Message", true);
                return _message;
            }
            internal set
            {
                CanWriteProperty("Message", true);
                if (!string.Equals(_message, value))
                {
                    _message = value;
                    PropertyHasChanged("Message");
                }
            }
        }

        public string OverrideDatabaseKey
        {
            get
            {
                CanReadProperty("OverrideDatabaseKey", true);
                return _databaseKey;
            }
            set
            {
                CanWriteProperty("OverrideDatabaseKey", true);
                if (!string.Equals(_databaseKey, value))
                {
                    _databaseKey = value;
                    PropertyHasChanged("OverrideDatabaseKey");
                }
            }
        }

        protected internal override string DatabaseKey
        {
            // A null or empty override falls back to the base key.
            get { return string.IsNullOrEmpty(_databaseKey) ? base.DatabaseKey : _databaseKey; }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            ValidationRules.AddRule<SchemaCheck>(MessageIndicator, "ObjectName");
            // Changing Message re-checks the ObjectName rule, so the error follows the latest
            // message; the true flag makes the dependency run both ways.
            ValidationRules.AddDependentProperty("Message", "ObjectName", true);
        }

        /// <summary>
        /// Fails only when there is a message and Success is false, using the message text as the
        /// error description. For example, Success false with message "table missing" yields an
        /// error, while Success true with any message passes.
        /// </summary>
        protected static bool MessageIndicator(SchemaCheck target, RuleArgs e)
        {
            bool success = true;
            if (!string.IsNullOrEmpty(target.Message) && !target.Success)
            {
                e.Description = target.Message;
                e.Severity = RuleSeverity.Error;
                success = false;
            }
            return success;
        }
    }
}
