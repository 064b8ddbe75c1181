using System;

namespace Csla.WORMapper.Util
{
	/// <summary>
	/// AllowMultiple lets one class or property carry several entries, for example one per
	/// PermissionType. The permission string is stored unparsed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true)]
	public class PermissionAttribute : Attribute
	{
		private string _permissions;
		private PermissionType _permissionType;

		/// <summary>
		/// No role is given: the permission is granted to no one.
		/// </summary>
		public PermissionAttribute(PermissionType type) : this(type, null) { }

		public PermissionAttribute(PermissionType type, string permissions)
		{
			_permissionType = type;
			_permissions = permissions;
		}


		public string Permissions { get { return _permissions; } }

		public PermissionType PermissionType { get { return _permissionType; } }
	}
}
