/*
 * A primary-key object that can also return its list of foreign key references.
 */
namespace Csla.WORMapper.Util
{
	public interface IForeignKeyRules : IPrimaryKey
	{
		ForeignKeyReferenceList GetReferenceList();
	}
}
