/*
 * Walks an object graph and writes each editable business object's EditLevel to the debug output,
 * tagged with its nesting depth. A list is descended only when its item type implements
 * IEditableBusinessObject. The list's own EditLevel is read by reflection, including non-public
 * properties, and is printed as "Uknown" when it comes back null. Objects that are neither such
 * lists nor editable objects are skipped without output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValviVik.CribMaster.Util;
using System.Collections;
using System.Diagnostics;
using System.Reflection;

namespace Csla.WORMapper.Util
{   
    public static class EditLevelTracer
    {
        #region Public Methods
        /// <summary>
        /// Show the hierarchy of child IEditableBusinessObject objects and their EditLevel Property
        /// </summary>
        /// <param name="o"></param>
        public static void ShowEditLevels(object o)
        {
            ShowEditLevels(0, o);
        }
        #endregion
        #region Private Methods

        private static void ShowEditLevels(int nLevel, object o)
        {
            if (o is IList)
            {
                // The item type comes from the list's type, not from its items. When it cannot be
                // resolved, the whole list and its children are skipped.
                Type type = Utilities.GetChildItemType(o.GetType());
                if (type != null && typeof(Core.IEditableBusinessObject).IsAssignableFrom(type))
                {
                    IList oList = ((IList)o);
                    object editLevel = ReflectHelper.GetPropertyValue(o, "EditLevel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (editLevel == null)
                        editLevel = "Uknown";
                    System.Diagnostics.Debug.WriteLine(string.Format("Depth {0}, Edit Level is {1} for List {2}[{3}]", nLevel, editLevel, Debug.TypeToString(o), oList.Count));
                    foreach (object oChild in oList)
                    {
                        // Each nested level adds one to the depth, so the top object prints Depth
                        // 0 and its direct children print Depth 1.
                        ShowEditLevels(nLevel + 1, oChild);
                    }
                }
            }
            else if (o is Core.IEditableBusinessObject)
            {
                Core.IEditableBusinessObject obj = (Core.IEditableBusinessObject)o;
              
                System.Diagnostics.Debug.WriteLine(string.Format("Depth {0}, Edit Level is {1} for {2}[{3}]", nLevel, obj.EditLevel, Debug.TypeToString(o), o.ToString()));

            }
        }
        #endregion
    }
}
