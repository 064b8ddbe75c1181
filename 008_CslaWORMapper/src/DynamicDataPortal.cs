/*
 * Decides whether data portal calls for a type run locally. When enabled, it hooks the DataPortal
 * proxy event and sets ForceLocal from a per-type cache filled by IsForceLocal. IsForceLocal looks
 * for ForceLocalAttribute on the type, its first generic argument, or its declaring types.
 * Enable(true) must be called first, or CheckForceLocal returns false for every type.
 */
using System;
using System.Collections.Generic;

namespace Csla.WORMapper {
   public static class DynamicDataPortal {
      static bool _bEnabled = false;
      static Dictionary<Type, bool> _lookupTable;
      static Dictionary<Type, bool> LookupTable {
         get {
            if (_lookupTable == null)
               _lookupTable = new Dictionary<Type, bool>();
            return _lookupTable;
         }
      }
      public static bool IsEnabled {
         get { return _bEnabled; }
      }
      /// <summary>
      /// Subscribes or unsubscribes only when the state changes, so repeated Enable(true) calls
      /// never attach the handler twice.
      /// </summary>
      public static void Enable(bool bEnable) {
         if (bEnable && !_bEnabled) {
            DataPortal.OnGetDataPortalEvent += new DataPortal.GetDataPortalProxyEventHandler(DataPortal_OnGetDataPortalEvent);
            _bEnabled = true;
         } else if (!bEnable && _bEnabled) {
            DataPortal.OnGetDataPortalEvent -= new DataPortal.GetDataPortalProxyEventHandler(DataPortal_OnGetDataPortalEvent);
            _bEnabled = false;
         }
      }

      private static void DataPortal_OnGetDataPortalEvent(object sender, DataPortal.GetDataPortalProxyEventArgs e) {
         if (e.ObjectType != null) {
            e.ForceLocal = CheckForceLocal(e.ObjectType);
         }
      }

      public static bool CheckForceLocal(Type objectType) {
         bool bForceLocal = false;
         if (objectType != null && _bEnabled) {
            // Locking keeps TryGetValue and Add together, so two callers cannot both add the same
            // type and hit a duplicate-key exception; false results are cached too.
            lock (LookupTable) {
               if (!LookupTable.TryGetValue(objectType, out bForceLocal)) {
                  LookupTable.Add(objectType, bForceLocal = IsForceLocal(objectType));
               }
            }
         }
         return bForceLocal;
      }
      public static bool IsForceLocal(Type type) {
         bool bForceLocal = false;
         int index = 0;
         // Walks at most 100 steps; e.g. List<Outer.Inner> moves to its first generic argument
         // Outer.Inner, then to Outer, and a non-generic type with no declaring type ends the
         // walk.
         while (type != null && index < 100) {
            index++;
            if (System.Attribute.IsDefined(type, typeof(ForceLocalAttribute), false)) {
               bForceLocal = true;
               break;
            }
            if (type.IsGenericType) {
               Type[] typeArgs = type.GetGenericArguments();
               if (typeArgs.Length > 0) {
                  type = typeArgs[0];
               } else {
                  break;
               }
            } else if (type.DeclaringType != null) {
               type = type.DeclaringType;
            } else if (type.DeclaringType == null) {
               break;
            }
         }
         return bForceLocal;
      }
   }
}
