/*
 * Opens a Windows serial port through native calls and exposes it as a SerialStream. The
 * constructor and the property setters only fill a DCB and a COMMTIMEOUTS structure, which are
 * applied when Open runs. Settings changed after Open therefore have no effect on the open handle,
 * and BaseStream stays null until Open succeeds.
 */
namespace MeldaRo.Communication.DataLayer.NativeSerialPort
{
	#region using

	using System;
	using System.IO;

	#endregion

	internal sealed class SerialPort
	{
		#region Fields

		private readonly string myComPort;

		private SerialNativeMethods.Dcb myDcb;

		/// <summary>
		/// With ReadIntervalTimeout and ReadTotalTimeoutMultiplier both at MAXDWORD and a non-zero
		/// constant, ReadFile returns at once with any buffered bytes. Otherwise it waits up to the
		/// constant, in milliseconds, for data and returns zero bytes on timeout.
		/// </summary>
		private SerialNativeMethods.Commtimeouts myTimeouts = new SerialNativeMethods.Commtimeouts
			{
				ReadTotalTimeoutConstant = 1000,
				ReadIntervalTimeout = 0xFFFFFFFF,
				ReadTotalTimeoutMultiplier = 0xFFFFFFFF,
				WriteTotalTimeoutConstant = 1000,
			};

		#endregion

		#region Constructors and Destructors

		public SerialPort(string comPort, int serialBaudRate, SerialNativeMethods.Parity serialParity, int serialDataBits, SerialNativeMethods.StopBits serialStopBits)
		{
			this.myComPort = comPort;
			this.myDcb.BaudRate = (uint)serialBaudRate;
			this.myDcb.Parity = serialParity;
			this.myDcb.ByteSize = (byte)serialDataBits;
			this.myDcb.StopBits = serialStopBits;
		}

		#endregion

		#region Public Properties

		public Stream BaseStream { get; private set; }

		public int ReadTimeout
		{
			set
			{
				this.myTimeouts.ReadTotalTimeoutConstant = (uint)value;
			}
		}

		public bool RtsEnable
		{
			set
			{
				this.myDcb.RtsControl = value ? SerialNativeMethods.RtsControl.Enable : SerialNativeMethods.RtsControl.Disable;
			}
		}

		public int WriteTimeout
		{
			set
			{
				this.myTimeouts.WriteTotalTimeoutConstant = (uint)value;
			}
		}

		#endregion

		#region Public Methods and Operators

		public void Open()
		{
			// The \\.\ device prefix also reaches ports above COM9, and share mode 0 opens the
			// port exclusively.
			var handle = SerialNativeMethods.CreateFile(
				@"\\.\" + this.myComPort,
				SerialNativeMethods.FileAccess.GenericWrite | SerialNativeMethods.FileAccess.GenericRead,
				0,
				IntPtr.Zero,
				SerialNativeMethods.CreationModes.OpenExisting,
				0,
				IntPtr.Zero);
			// -1 is INVALID_HANDLE_VALUE. Each failing step throws an IOException that carries the
			// Win32 error code in hex.
			if (handle.ToInt64() == -1)
			{
				throw new IOException(
					string.Format("CreateFile() failed with error code: 0x{0:x08}", SerialNativeMethods.GetLastError()));
			}

			if (!SerialNativeMethods.SetCommState(handle, ref this.myDcb))
			{
				throw new IOException(
					string.Format("SetCommState() failed with error code: 0x{0:x08}", SerialNativeMethods.GetLastError()));
			}

			if (!SerialNativeMethods.SetCommTimeouts(handle, ref this.myTimeouts))
			{
				throw new IOException(
					string.Format("SetCommTimeouts() failed with error code: 0x{0:x08}", SerialNativeMethods.GetLastError()));
			}

			this.BaseStream = new SerialStream(handle);
		}

		#endregion
	}
}
