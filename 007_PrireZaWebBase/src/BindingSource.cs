/*
 * Keeps a list of T business objects and one selected item of it in CMSession.Page, under keys
 * built from T's type name so each T gets its own slots. DataSource stores the list and List reads
 * it back typed. Current is picked either through IPrimaryKey or by reflecting on a named
 * property. Dispose clears every slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Csla;
using Csla.Data;
using Csla.Validation;
using PrireZa.Web.Base.Session;
using System.Collections;
using Csla.WORMapper.Util;

namespace PrireZa.Web.Base
{
	public class BindingSource<T> : Controller where T : BusinessBase<T>
	{
		private string _name;
		/// <summary>
		/// The getter builds the name on first read, so a T named Order gives "OrderBindingSource".
		/// </summary>
		public string Name
		{
			get
			{
				if (string.IsNullOrEmpty(_name))
					_name = typeof(T).Name + "BindingSource";
				return _name;
			}
			set
			{
			}
		}
		
		//Session Storage Keys
		protected string OBJECT_SESSION_KEY = typeof(T).Name + "_BindingSource";
		/// <summary>
		/// For a T named Order these keys are "Order_BindingSource_DataSource" and
		/// "Order_BindingSource_Current".
		/// </summary>
		protected string OBJECT_SESSION_KEY_DATASOURCE = typeof(T).Name + "_BindingSource_DataSource";
		protected string OBJECT_SESSION_KEY_CURRENT = typeof(T).Name + "_BindingSource_Current";

		public BindingSource()
		{
			
		}
		public object DataSource
		{
			get { return CMSession.Page[OBJECT_SESSION_KEY_DATASOURCE]; }
			set
			{
				CMSession.Page[OBJECT_SESSION_KEY_DATASOURCE] = value;
				// Setting a null list also clears the selection, so Current never points into a
				// list that is gone.
				if (value == null)
					Current = default(T);
			}
		}
		public IEnumerable<T> List
		{
			get
			{
				// This is null when nothing is stored or the stored value is not an
				// IEnumerable<T>, and the SetCurrent overloads then leave Current unchanged.
				return CMSession.Page[OBJECT_SESSION_KEY_DATASOURCE] as IEnumerable<T>;
			}
		}
		public T Current
		{
			get { return CMSession.Page[OBJECT_SESSION_KEY_CURRENT] as T; }
			set { CMSession.Page[OBJECT_SESSION_KEY_CURRENT] = value; }
		}
		/// <summary>
		/// The match uses Equals on the boxed key, so a long 5 will not match an int primary key of
		/// 5. When nothing matches, Current becomes null.
		/// </summary>
		public void SetCurrent(object key)
		{
			if (typeof(IPrimaryKey).IsAssignableFrom(typeof(T)))
			{
				if (List != null)
					Current = List.FirstOrDefault((q) => ((IPrimaryKey)q).GetPrimaryKeyValue().Equals(key));
			}
			else
				throw new Exception("Object doesn't implement IPrimaryKey.\n Use SetCurrent(primaryKey,Key) instead.");
		}
		public void SetCurrent(string primaryKey, object key)
		{
			if (List != null)
				Current = List.FirstOrDefault((q) => IsEqual(q, primaryKey, key));
		}
		/// <summary>
		/// The property is looked up by name on the runtime type. A null property value never
		/// matches, even when key is null.
		/// </summary>
		private static bool IsEqual(object a, string prop, object key)
		{
			if (a == null)
				return false;

			Type type = a.GetType();
			var propertyInfo = type.GetProperty(prop);
			var result = propertyInfo.GetValue(a, null);
			bool ans = result != null && result.Equals(key);

			return ans;
		}
		public void Dispose()
		{
			CMSession.Page[OBJECT_SESSION_KEY_CURRENT] = null;
			CMSession.Page[OBJECT_SESSION_KEY_DATASOURCE] = null;
			CMSession.Page[OBJECT_SESSION_KEY] = null;
		}
	}
	
}
