/*
 * Static key-stone helpers: a single-argument validation that forwards to a two-argument overload,
 * and a checksum taken over a struct's raw bytes.
 */
using System.Runtime.InteropServices;

public partial class KeyStoneHelper
{
	public KeyStoneHelper()
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static bool ValidateKeyStone(string keyStone)
	{
		string ignoreTemp = string.Empty;
		return ValidateKeyStone(ignoreTemp, keyStone);
	}

	public static unsafe int GetCRC(KeyStoneStruct* p)
	{
		int crc = NativeMethods.GetCRC((sbyte*)p, 73, 0);
		return crc;
	}
}
