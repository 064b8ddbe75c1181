/*
 * Adapts one numbered slot of a UserOverride into fixed properties for binding, reading and
 * writing the host through property names built from the slot index. Option getters fall back to
 * the inherited UserTableInfo when the stored byte is null, and setters store null when given the
 * inherited value. Errors come from the host's broken rules for the slot's default property.
 */
using System;
using System.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using Csla.WORMapper.Internals;
using ValviVik.CribMaster.Util;
using Csla.Core;
using ValviVik.CribMaster.Data.Util;

namespace ValviVik.CribMaster.Data
{
	/// <summary>
	/// This is a generated <see cref="UserOverride"/> business object.
	/// </summary>
	public partial class UserOverride
	{
		public class UserOverrrideEntry : Data.Util.IActiveRecord, IDXDataErrorInfo
		{
			readonly string _UserIssueOptionProperty;
			readonly string _UserWOOptionProperty;
			readonly string _UserLabelProperty;
			readonly string _DefaultProperty;

			readonly UserTableInfo _userTableInfo;
			UserTableInfo _inheritedUserTableInfo;

			UserOverride _host;

			/// <summary>
			/// nIndex is 1-based: 3 gives "User3IssueOption" and "DefaultUser3" and GlobalList[2].
			/// The inherited info starts as that global entry and can be replaced internally.
			/// </summary>
			public UserOverrrideEntry(UserOverride host, int nIndex)
			{
				_host = host;
				_UserIssueOptionProperty = "User" + nIndex.ToString() + "IssueOption";
				_UserWOOptionProperty = "User" + nIndex.ToString() + "WOOption";
				_UserLabelProperty = "User" + nIndex.ToString() + "Label";
				_DefaultProperty = "DefaultUser" + nIndex.ToString();
				
				_userTableInfo = ValviVik.CribMaster.Data.Util.UserTableInfoList.GlobalList[nIndex-1];
				_inheritedUserTableInfo = _userTableInfo;
				Index = nIndex;
			}

            public UserTableInfo InheritedUserTableInfo { get => _inheritedUserTableInfo; internal set => _inheritedUserTableInfo = value; }
            public UserTableInfo UserTableInfo { get => _userTableInfo; }
            public int Index { get; protected set; }

            public int UserIssueOption
			{
				get
				{
					var option = (byte?)_host.GetPropertyValue(_UserIssueOptionProperty);
					if (option != null)
						return option.Value;
					else
						return _inheritedUserTableInfo.IssueTransOption;
				}
				set
				{
					// Example: with inherited IssueTransOption 2, setting 2 stores null and reads
					// back 2, while setting 5 stores (byte)5. If the inherited value later
					// changes, a null slot follows it.
					if (value == _inheritedUserTableInfo.IssueTransOption)
						ReflectHelper.SetPropertyValue(_host, _UserIssueOptionProperty, null);
					else
						ReflectHelper.SetPropertyValue(_host, _UserIssueOptionProperty, (byte)value);
				}
			}

			public int UserWOOption
			{
				get
				{
					var option = (byte?)_host.GetPropertyValue(_UserWOOptionProperty);
					if (option != null)
						return option.Value;
					else
						return _inheritedUserTableInfo.WOTransOption;
				}
				set
				{
					if (value == _inheritedUserTableInfo.WOTransOption)
						ReflectHelper.SetPropertyValue(_host, _UserWOOptionProperty, null);
					else
						ReflectHelper.SetPropertyValue(_host, _UserWOOptionProperty, (byte)value);
				}
			}

			public string InheritedLabel
			{
				get
				{
					return _inheritedUserTableInfo.Name;
				}
			}

			public string UserLabel
			{
				get
				{
					return (string)_host.GetPropertyValue(_UserLabelProperty);
				}
				set
				{
					ReflectHelper.SetPropertyValue(_host, _UserLabelProperty, value);
				}
			}

			public string DefaultValue
			{
				get
				{
					return (string)_host.GetPropertyValue(_DefaultProperty);
				}
				set
				{
					ReflectHelper.SetPropertyValue(_host, _DefaultProperty, value);
				}
			}

			bool IActiveRecord.IsActiveRecord
			{
				get { return _userTableInfo.IsUsed(); }
			}

			/// <summary>
			/// Only DefaultValue carries a per-property error; GetError reports the same rule set
			/// for the whole entry.
			/// </summary>
			public void GetPropertyError(string propertyName, ErrorInfo info)
			{
				if (string.Equals("DefaultValue", propertyName))
					DXDataErrorInfo.GetPropertyError(((Csla.Core.BusinessBase)_host).BrokenRulesCollection, _DefaultProperty, info);
			}

			public void GetError(ErrorInfo info)
			{
				DXDataErrorInfo.GetPropertyError(((Csla.Core.BusinessBase)_host).BrokenRulesCollection, _DefaultProperty, info);
			}

			/// <summary>
			/// Clearing both options to the inherited values stores null in the host, so Reset
			/// leaves no stored option overrides.
			/// </summary>
			public void Reset()
			{
				this.UserLabel = string.Empty;
				this.DefaultValue = null;
				this.UserIssueOption = _inheritedUserTableInfo.IssueTransOption;
				this.UserWOOption = _inheritedUserTableInfo.WOTransOption;
			}
		}
	}
}
