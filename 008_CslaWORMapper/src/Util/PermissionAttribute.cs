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

		public PermissionAttribute(PermissionType type, string permissions)
		{
			_permissionType = type;
			_permissions = permissions;
		}


		public string Permissions { get { return _permissions; } }

		public PermissionType PermissionType { get { return _permissionType; } }
	}
}
