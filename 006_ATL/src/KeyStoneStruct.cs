using System.Runtime.InteropServices;

/// <summary>
/// A keystone block: the 73 bytes that KeyStoneHelper.GetCRC checksums, followed by the
/// checksum stored with them.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public unsafe struct KeyStoneStruct
{
	public fixed sbyte Data[73];
	public int CRC;
}
