namespace MeldaRo.Communication.DataLayer.NativeSerialPort
{
	#region using

	using System;
	using System.Runtime.InteropServices;

	#endregion

	/// <summary>
	/// The Win32 serial port API (kernel32) used by <see cref="SerialPort"/> and <see cref="SerialStream"/>.
	/// </summary>
	internal static class SerialNativeMethods
	{
		#region Enums

		[Flags]
		public enum FileAccess : uint
		{
			GenericWrite = 0x40000000,

			GenericRead = 0x80000000
		}

		public enum CreationModes : uint
		{
			OpenExisting = 3
		}

		public enum Parity : byte
		{
			None = 0
		}

		public enum RtsControl : uint
		{
			Disable = 0,

			Enable = 1
		}

		public enum StopBits : byte
		{
			One = 0
		}

		#endregion

		#region Public Methods and Operators

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool CloseHandle(IntPtr handle);

		[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		public static extern IntPtr CreateFile(
			string fileName,
			FileAccess desiredAccess,
			uint shareMode,
			IntPtr securityAttributes,
			CreationModes creationDisposition,
			uint flagsAndAttributes,
			IntPtr templateFile);

		/// <summary>
		/// Gets the error code of the last failed call of this class.
		/// </summary>
		/// <returns>The Win32 error code.</returns>
		public static int GetLastError()
		{
			return Marshal.GetLastWin32Error();
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ReadFile(IntPtr handle, byte[] buffer, uint numberOfBytesToRead, out uint numberOfBytesRead, IntPtr overlapped);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetCommState(IntPtr handle, ref Dcb dcb);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetCommTimeouts(IntPtr handle, ref Commtimeouts timeouts);

		[DllImport("kernel32.dll", SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool WriteFile(IntPtr handle, byte[] buffer, uint numberOfBytesToWrite, out uint numberOfBytesWritten, IntPtr overlapped);

		#endregion

		#region Structs

		/// <summary>
		/// COMMTIMEOUTS of the Win32 API.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Commtimeouts
		{
			public uint ReadIntervalTimeout;

			public uint ReadTotalTimeoutMultiplier;

			public uint ReadTotalTimeoutConstant;

			public uint WriteTotalTimeoutMultiplier;

			public uint WriteTotalTimeoutConstant;
		}

		/// <summary>
		/// DCB of the Win32 API; its bit fields are held in <see cref="Flags"/>.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Dcb
		{
			public uint DcbLength;

			public uint BaudRate;

			public uint Flags;

			public ushort Reserved;

			public ushort XonLim;

			public ushort XoffLim;

			public byte ByteSize;

			public Parity Parity;

			public StopBits StopBits;

			public byte XonChar;

			public byte XoffChar;

			public byte ErrorChar;

			public byte EofChar;

			public byte EvtChar;

			public ushort Reserved1;

			/// <summary>
			/// Sets fRtsControl (bits 12 and 13) and fBinary (bit 0), which Windows requires to be set.
			/// </summary>
			public RtsControl RtsControl
			{
				set
				{
					this.DcbLength = (uint)Marshal.SizeOf(typeof(Dcb));
					this.Flags = (this.Flags & ~0x3000u) | ((uint)value << 12) | 0x1u;
				}
			}
		}

		#endregion
	}
}
