using System;

namespace Csla.WORMapper.Util
{
	/// <summary>
	/// Initially defers loading for a field or property until it is required
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class LazyLoadAttribute : System.Attribute
	{
		#region Member Variables
		private bool _bLazyLoad;
		#endregion
		#region Constructors
		/// <summary>
		/// By just specifying the attribute...
		/// </summary>
		public LazyLoadAttribute()
		{
			// Placing the attribute with no argument marks the member as lazy.
			_bLazyLoad = true;
		}
		/// <summary>
		/// By specifying a parameter...
		/// </summary>
		/// <param name="bLazyLoad"></param>
		public LazyLoadAttribute(bool bLazyLoad)
		{
			_bLazyLoad = bLazyLoad;
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Returns whether property or field should be
		/// initially lazy loaded.
		/// </summary>
		public bool IsLazy
		{
			get { return _bLazyLoad; }
		}
		#endregion
	}
}
