namespace Csla.WORMapper.Util
{
	/// <summary>
	/// Primary-key object that can fold another object into a single shared copy.
	/// </summary>
	public interface IMergable : IPrimaryKey
	{
		/// <summary>
		/// Of the class supports multiple objects pointing back to a single copy, try to merge them.
		/// </summary>
		/// <param name="source">Source to merge. Will return null if merge not possible</param>
		/// <returns>The merged object (this for failed merge). </returns>
		object TryMerge (object source);
	}
}
