namespace Csla.WORMapper.Util
{
	/// <summary>
	/// Gives an object's primary key as a string, its value, and the property that holds it.
	/// </summary>
	public interface IPrimaryKey
	{
		/// <summary>
		/// Get a string representation of the instance's primary key
		/// </summary>
		/// <returns>A string representing this instance's key</returns>
		string GetPrimaryKey();
		/// <summary>
		/// Get a string representation of the instance's primary key value
		/// </summary>
		/// <returns>A string representing this instance's key value</returns>
		object GetPrimaryKeyValue();
		/// <summary>
		/// Get a string representation of the instance's property name
		/// </summary>
		/// <returns>A string representation the instance's property name</returns>
		string GetPrimaryKeyProperty();
	}
}
