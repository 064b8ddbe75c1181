/*
 * Interop helpers that tie unmanaged allocations to a scope, plus barcode data types.
 * marshal_context keeps objects in a list and disposes each disposable one when it is disposed.
 * UnicodeStringHolder copies a managed string into unmanaged memory, writes the pointer into a
 * slot the caller supplies, and frees the block on Dispose. BarCodeEventArgs carries decoded text
 * and, optionally, raw scan text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr
{
	namespace interop
	{
		internal class context_node_base
		{
			public context_node_base()
			{
			}

			/// <summary>
			/// Because the field is static, every derived node type shares this one flag, and
			/// nothing here changes it.
			/// </summary>
			public static bool _Needs_Context = true;
		}

		/// <summary>
		/// marshal_context holds on to created objects for the duration of its lifetime.
		/// On disposal of the context all held objects that are disposable are disposed.
		/// </summary>
		internal class marshal_context : IDisposable
		{
			public class Placeholder
			{
				public Placeholder()
				{
				}
			}

			/// <summary>
			/// Entries that do not implement IDisposable are skipped at cleanup. The list is not
			/// emptied afterwards, so each Dispose call walks it again.
			/// </summary>
			internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

			public marshal_context()
			{
			}

			private void _cleanup()
			{
				IDisposable d;
				foreach (object o in _clean_up_list)
					if ((d = o as IDisposable) != null)
						d.Dispose();
			}

			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				// Only the explicit disposal path cleans up; passing false leaves held objects
				// untouched.
				if (disposing)
					_cleanup();
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		internal unsafe class NativeBuffer : context_node_base, IDisposable
		{
			private sbyte* _ptr;

			private void FreeBuffer()
			{
				NativeMethods.Delete((void*)_ptr);
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
					NativeMethods.Delete((void*)_ptr);
				else
					FreeBuffer();
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		internal unsafe class UnicodeStringHolder : context_node_base, IDisposable
		{
			private IntPtr _ip;

			public UnicodeStringHolder(char** _to_object, string _from_object)
			{
				// A null string yields IntPtr.Zero, which FreeString later skips.
				IntPtr ip = Marshal.StringToHGlobalUni(_from_object);
				// The caller's pointer refers to this same block, so it stays valid only until
				// this holder is disposed.
				_ip = ip;
				*_to_object = (char*)_ip.ToPointer();
			}

			private void FreeString()
			{
				if (_ip != IntPtr.Zero)
					Marshal.FreeHGlobal(_ip);
			}

			[HandleProcessCorruptedStateExceptions]
			protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
			{
				if (disposing)
					FreeString();
				else
					FreeString();
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}
	}
}

namespace ValviVik
{
	namespace CPPNativeProxy
	{
		public class BarCodeMapping
		{
			public int Type { get; set; }
			public string SourceMask { get; set; }
			public string DestinationMask { get; set; }
		}

		public class BarCodeEventArgs : EventArgs
		{
			public BarCodeEventArgs(string data, string rawData)
			{
				// Both constructors mark the event as scanned. Only this one stores raw text; the
				// single-argument form leaves RawData null.
				Data = data;
				Scanned = true;
				RawData = rawData;
			}

			public BarCodeEventArgs(string data)
			{
				Data = data;
				Scanned = true;
			}

			public string Data { get; set; }

			public bool Scanned
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get;
				[param: MarshalAs(UnmanagedType.U1)]
				set;
			}

			public string RawData { get; set; }
		}
	}
}
