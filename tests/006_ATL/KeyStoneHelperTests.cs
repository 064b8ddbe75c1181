/*
 * Checks the keystone helpers: a made-up keystone fails validation, and the CRC reads the first 73
 * data bytes but not the CRC field itself.
 */
using Xunit;

namespace ValviVik.Tests.ATL
{
    public class KeyStoneHelperTests
    {
        [Fact]
        public void MadeUpKeystoneIsRefused()
        {
            Assert.False(KeyStoneHelper.ValidateKeyStone("ABCD-1234-EFGH-5678"));
        }

        [Fact]
        public unsafe void CrcCoversTheFirst73BytesOnly()
        {
            KeyStoneStruct block = new KeyStoneStruct();
            for (int i = 0; i < 73; i++)
                block.Data[i] = (sbyte)'1';
            int crc = KeyStoneHelper.GetCRC(&block);
            block.CRC = 12345;
            Assert.Equal(crc, KeyStoneHelper.GetCRC(&block));
            // Byte 72, the last one covered, must move the CRC.
            block.Data[72] = (sbyte)'2';
            Assert.NotEqual(crc, KeyStoneHelper.GetCRC(&block));
        }
    }
}
