using System;
using System.Runtime.InteropServices;

/// <summary>
/// Managed versions of the native helpers the proxy classes call.
/// </summary>
internal static unsafe class NativeMethods
{
	/// <summary>
	/// CRC-32 (reflected polynomial 0xEDB88320) of length bytes at p, continuing from crc.
	/// </summary>
	public static int GetCRC(sbyte* p, int length, int crc)
	{
		uint c = ~(uint)crc;
		for (int i = 0; i < length; i++)
		{
			c ^= (byte)p[i];
			for (int k = 0; k < 8; k++)
				c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320u : c >> 1;
		}
		return (int)~c;
	}

	public static void CopyConstruct(ATL.NativeValueType* target, ATL.NativeValueType* source)
	{
		*target = *source;
	}

	public static void Destruct(ATL.NativeValueType* value)
	{
	}

	public static void Delete(void* p)
	{
		if (p != null)
			Marshal.FreeHGlobal((IntPtr)p);
	}
}
