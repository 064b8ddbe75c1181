/*
 * A CSLA property info whose field storage is DependencyPropertyData, so each field carries its
 * value plus a separately settable key of type K.
 */
using System;
using Csla.Core.FieldManager;
using Csla.WORMapper;

namespace Csla.WORMapper {
    [Serializable]
   public class DependencyPropertyInfo<T, K> : PropertyInfo<T> {
      public DependencyPropertyInfo(string name) : base(name) {
      }
      /// <summary>
      /// Field factory override; KeyValue starts at default(K).
      /// </summary>
      protected override IFieldData NewFieldData(string name) {
         return new DependencyPropertyData<T, K>(name);
      }
   }

   [Serializable]
   public class DependencyPropertyData<T, K> : FieldData<T> {
      private K _key;
      public DependencyPropertyData(string name) : base(name) {
         _key = default(K);
      }
      public K KeyValue {
         get { return _key; }
         set { _key = value; }
      }
   }
}
