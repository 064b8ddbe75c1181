/*
 * Three key generation modes; none is 0, so it is the default value.
 */
namespace Csla.WORMapper
{
    public enum KeyGenerateType
    {
        none,
        generate,
        provided
    }
}
