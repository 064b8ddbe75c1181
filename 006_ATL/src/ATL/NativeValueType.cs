/*
 * Four-byte sequential value whose copy and destroy steps are handed to NativeMethods, so native
 * routines duplicate and release the struct's bytes.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ATL
{
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	internal struct NativeValueType
	{
		[SpecialName]
		public static unsafe void CopyValue(NativeValueType* target, NativeValueType* source)
		{
			NativeMethods.CopyConstruct(target, source);
		}

		[SpecialName]
		public static unsafe void DestroyValue(NativeValueType* value)
		{
			NativeMethods.Destruct(value);
		}
	}
}
