/*
 * Returns whether a child's foreign key passes a ReferentialIntegrityRule check for a given key.
 */
namespace Csla.WORMapper.Util
{
    public interface IValidateChildForeignKey
    {
        bool OnCheckForeignKey (IPrimaryKey child, WORMapper.Util.ReferentialIntegrityRule rule, object key);
    }
}
