using System;
using System.Collections.Generic;
using Csla;
using Csla.Core;
using Csla.WORMapper;
using Csla.WORMapper.Util;
using Wilson.ORMapper;
using Wilson.ORMapper.Internals;

namespace ValviVik.CribMaster.Data.DW
{
	/// <summary>
	/// Base of the warehouse ("WH") copies of crib types: T is the warehouse class, S the crib class
	/// it mirrors. The warehouse map gets the fields of S that exist in the warehouse table
	/// (LoadMappings), each under its property name: a field with a managed property of T is
	/// loaded into that property, the others are kept by name and read through IObjectHelper.
	/// A GUIDNO column, when present, is the key (member "_uniqueId").
	/// </summary>
	[Serializable]
	[DatabaseKey("WH")]
	public abstract class WHRetrieveBase<T, S> : RetrieveBase<T>, IObjectHelper, IManagedProperty
		where T : WHRetrieveBase<T, S>
		where S : RetrieveBase<S>
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

		[NonSerialized]
		private static Dictionary<string, IPropertyInfo> _managedProperties;

		private static Dictionary<string, IPropertyInfo> ManagedProperties
		{
			get
			{
				if (_managedProperties == null)
				{
					Dictionary<string, IPropertyInfo> table = new Dictionary<string, IPropertyInfo>(StringComparer.OrdinalIgnoreCase);
					foreach (IPropertyInfo p in Csla.Core.BusinessBase.GetPropertyListCache(typeof(T)))
						table[p.Name] = p;
					_managedProperties = table;
				}
				return _managedProperties;
			}
		}

		/// <summary>
		/// Adds to the warehouse map of T the fields of S present in the warehouse table, and the
		/// GUIDNO key when the table has it (run on each reset of the warehouse database).
		/// </summary>
		public static void LoadMappings(ObjectSpace session)
		{
			List<FieldMap> fields = Utility.SourceFieldsCommand.Execute(Cfg.GetDatabaseKey(typeof(S)), typeof(S));
			Utility.LoadMappings(session, typeof(T), fields);
			Utility.MapGuidNoIfExists(session, typeof(T));
		}

		protected override string GetPrimaryKeyMember()
		{
			EntityMap map = Cfg.GetObjectSpace(DatabaseKeyOf()).Context.Mappings[typeof(T)];
			return map != null && map.KeyFields.Length > 0 ? map.KeyFields[0].Member : "_uniqueId";
		}

		public override object GetPrimaryKeyValue()
		{
			return ((IObjectHelper)this)[GetPrimaryKeyMember()];
		}

		private static string DatabaseKeyOf()
		{
			return Cfg.GetDatabaseKey(typeof(T));
		}

		#region IObjectHelper / IManagedProperty

		object IObjectHelper.this[string memberName]
		{
			get
			{
				if (memberName == "_uniqueId")
					return _uniqueId;
				IPropertyInfo property;
				if (ManagedProperties.TryGetValue(memberName, out property))
					return ReadProperty(property);
				object value;
				return _values.TryGetValue(memberName, out value) ? value : null;
			}
			set
			{
				if (value == DBNull.Value)
					value = null;
				if (memberName == "_uniqueId")
				{
					_uniqueId = value == null ? Guid.Empty : (Guid)Utilities.CoerceValue(typeof(Guid), value.GetType(), null, value);
					return;
				}
				IPropertyInfo property;
				if (ManagedProperties.TryGetValue(memberName, out property))
					LoadProperty(property, Utilities.CoerceValue(property.Type, value == null ? null : value.GetType(), null, value));
				else
					_values[memberName] = value;
			}
		}

		object IManagedProperty.GetProperty(IPropertyInfo propertyInfo)
		{
			return ReadProperty(propertyInfo);
		}

		void IManagedProperty.SetProperty(IPropertyInfo propertyInfo, object value)
		{
			LoadProperty(propertyInfo, value);
		}

		#endregion
	}
}
