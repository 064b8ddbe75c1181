/*
 * Holds the delayed-update bit flags, a delegate shape for reading a setting by section and key
 * with a fallback, and small interfaces that expose a local-or-global id, status and in-service
 * dates, and a settings template with its option values. The file spans two namespaces: the flags,
 * the delegate and ILocalID sit in the Util namespace, and the rest sit in the root data
 * namespace.
 */
using System;
using Csla.Core;
using Csla.WORMapper;
using ValviVik.CribMaster.Data.Options;

namespace ValviVik.CribMaster.Data.Util
{
		#region enumDelayedUpdateFlags
	/// <summary>
	/// One bit per action, so several actions can be held in one value: ComputeOrderNeed |
	/// ResetOnOrder is 0x00010400, and None (0) means no action.
	/// </summary>
	[Flags]
	public enum DelayedUpdateFlags
	{
		None							= 0x00000000 ,
		CheckForAlert					= 0x00000001 ,
			Unused1                         = 0x00000002 ,
			Unused2                         = 0x00000004 ,
			Unused3                         = 0x00000008 ,
			Unused4                         = 0x00000010 ,
			Unused5                         = 0x00000020 ,
			Unused6                         = 0x00000040 ,
			Unused7                         = 0x00000080 ,
			Unused8                         = 0x00000100 ,
			UpdateIssueDate                 = 0x00000200 ,
			ComputeOrderNeed                = 0x00000400 ,
			ClearForceOrder                 = 0x00000800 ,
			ClearOrderNow                   = 0x00001000 ,
			ResetPlantQuantity              = 0x00002000 ,
			UpdateNewStockOf                = 0x00004000 ,
			RebuildLeadTime                 = 0x00008000 ,
			ResetOnOrder                    = 0x00010000 ,
			CheckAutoScrap                  = 0x00020000 ,
	}
	#endregion
	#region GlobalSettingsProxy
	public static class GlobalSettingsProxy
	{
		/// <summary>
		/// Nested in a static class; callers supply a method of this shape and pass the default
		/// value to use for the lookup.
		/// </summary>
		public delegate string GetSetting(string section, string key, string defaultValue);
	}
	#endregion

	#region interface ILocalID
	public interface ILocalID
	{
		string LocalOrGlobalID { get;}
	}
	#endregion
}

namespace ValviVik.CribMaster.Data
{
	#region IStatusDate
	public interface IStatusDate
	{
		/// <summary>
		/// Both dates are nullable, so an object may have no status date or in-service date.
		/// </summary>
		Nullable<DateTime> StatusDate { get;}
		Nullable<DateTime> DateInService { get;}
	}
	#endregion

	#region ISettingsTemplate
	public interface ISettingsTemplate
	{
		/// <summary>
		/// The template number is nullable; options are attached one at a time through AttachOption
		/// and read back through OptionValueList.
		/// </summary>
		Nullable<int> SettingsTemplateNo { get; set;}
		OptionValueList OptionValueList { get;}
		void AttachOption(ATRSettings value);
	}
	#endregion
}
