using System;
using System.Linq;

using Csla;
using Csla.Core;
using Csla.Core.FieldManager;
using Csla.Validation;
using Csla.WORMapper.Validation;

namespace Csla.WORMapper.Internals
{
    /// <summary>
    /// Helper method class when working with the use of CSLA objects.
    /// </summary>
    public static class CslaHelper
    {
        #region Common Helper Methods
                
        /// <summary>
        /// Starts from the parent, so current itself is never returned even if it matches. Returns
        /// the nearest matching ancestor, or null when the chain ends or reaches a non-IChild
        /// object.
        /// </summary>
        public static object GetAncestor(object current, Type findType)
        {
            object result = null;

            while (current is IChild && ((IChild)current).GetParent() != null)
            {
                current = ((IChild)current).GetParent();

                if (findType.IsAssignableFrom(current.GetType()))
                {
                    result = current;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves the child to exactly the target level. For example, parentEditLevel 3 with
        /// bindingEdit true on a non-FieldDataManager child gives target 2.
        /// </summary>
        public static void ResetChildEditLevel(IUndoableObject child, int parentEditLevel, bool bindingEdit)
        {
            int target = parentEditLevel;

            // binding edit uses EditLevelAdded to track whether this instance is
            // a child object or a row object
            if (bindingEdit && target > 0 && !(child is FieldDataManager))
                target -= 1;

            // to deal with our model where edit level can be both negative
            // and positive get target up to 0 as AcceptChanges can't step 
            // from positive edit level to negative in one call
            while (child.EditLevel > target)
                child.AcceptChanges(target, false);

            // for the positive side of the edit level we can just call
            // CopyState to jump directly to a higher level since a positive
            // level causes a (negative) increment
            while (child.EditLevel < target)
                child.CopyState(target, false);
        }

        /// <summary>
        /// Throws ValidationExceptionEx unless the object is valid, either at once or after one
        /// recheck.
        /// </summary>
        public static void CheckIsValid(BusinessBase businessObject)
        {
            if (!businessObject.IsValid)
            {
                // object may not be valid because something wasn't
                // rechecked since the last save/validation - so "auto-fix"
                // things to be certain the state is right.
                bool isValid = false;
                // A recheck happens only when the object itself is invalid, the AutoRecheckRules
                // context flag is set, and the object implements IRecheckRules. An object that is
                // invalid only through its children always throws.
                if (!businessObject.IsSelfValid && AutoLocalContext<bool>.GetCurrent("AutoRecheckRules"))
                {
                    if (businessObject is Csla.WORMapper.Util.IRecheckRules)
                    {
                        ((Csla.WORMapper.Util.IRecheckRules)businessObject).RecheckRules();
                        isValid = businessObject.IsValid;
                    }
                }

                // if still not valid, we need to report the error
                if (!isValid)
                    throw new ValidationExceptionEx(businessObject);
            }
        }
        #endregion
    }
}
