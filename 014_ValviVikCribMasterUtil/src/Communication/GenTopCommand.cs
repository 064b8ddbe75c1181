/*
 * Enumerates two command codes: the first is 0 and the next is 1.
 */
namespace ValviVik.CribMaster.Util.Communication
{
    enum GenTopCommand
    {
        GetFirmWareVersion = 0
        ,SetReaderHardwareinfo
        
    };

}
