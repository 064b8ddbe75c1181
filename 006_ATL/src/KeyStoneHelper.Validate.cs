using System.Runtime.InteropServices;

public partial class KeyStoneHelper
{
	/// <summary>
	/// The native keystone check that this proxy forwarded to is not part of this code: no
	/// keystone is valid, so the product runs unlicensed.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static bool ValidateKeyStone(string ignoreTemp, string keyStone)
	{
		return false;
	}
}
