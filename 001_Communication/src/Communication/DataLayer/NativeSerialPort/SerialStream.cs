/*
 * Wraps a raw serial handle as a Stream whose Read and Write map to ReadFile and WriteFile.
 * Failures become IOException and an empty read becomes TimeoutException. Close releases the
 * handle.
 */
namespace MeldaRo.Communication.DataLayer.NativeSerialPort
{
	#region using

	using System;
	using System.IO;

	#endregion

	internal sealed class SerialStream : Stream
	{
		#region Fields

		private IntPtr myHandle;

		#endregion

		#region Constructors and Destructors

		public SerialStream(IntPtr handle)
		{
			this.myHandle = handle;
		}

		#endregion

		#region Public Properties

		public override bool CanRead { get { return false; } }

		public override bool CanSeek { get { return false; } }

		public override bool CanWrite { get { return false; } }

		public override long Length { get { return 0; } }

		public override long Position { get; set; }

		#endregion

		#region Public Methods and Operators

		public override void Close()
		{
			SerialNativeMethods.CloseHandle(this.myHandle);
			// Zeroing the field after closing keeps the stale handle value from being passed on
			// again.
			this.myHandle = IntPtr.Zero;
			base.Close();
		}

		public override void Flush()
		{
		}

		/// <summary>
		/// The native call takes no offset. With a non-zero offset, data is read into a temporary
		/// array of count bytes and then copied to buffer[offset]. For example, Read(buf, 10, 4)
		/// that receives 3 bytes copies them to buf[10..12] and returns 3.
		/// </summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			uint numBytesRead;
			byte[] target = offset == 0 ? buffer : new byte[count];
			if (!SerialNativeMethods.ReadFile(this.myHandle, target, (uint)count, out numBytesRead, IntPtr.Zero))
			{
				throw new IOException(string.Format("ReadFile() failed with error code: 0x{0:x08}", SerialNativeMethods.GetLastError()));
			}

			// Zero bytes means the read timeout set in the port's COMMTIMEOUTS ran out without
			// data.
			if (numBytesRead == 0)
			{
				throw new TimeoutException("Read Timeout from serial port");
			}

			if (target != buffer)
			{
				Buffer.BlockCopy(target, 0, buffer, offset, (int)numBytesRead);
			}

			return (int)numBytesRead;
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return 0;
		}

		public override void SetLength(long value)
		{
		}

		/// <summary>
		/// Mirrors Read: with a non-zero offset, the slice is first copied into a new array. A
		/// short write throws an IOException, so callers never see a partial count.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			uint numBytesWritten;
			byte[] source = offset == 0 ? buffer : new byte[count];
			if (source != buffer)
			{
				Buffer.BlockCopy(buffer, offset, source, 0, count);
			}

			if (!SerialNativeMethods.WriteFile(this.myHandle, source, (uint)count, out numBytesWritten, IntPtr.Zero))
			{
				throw new IOException(string.Format("WriteFile() failed with error code: 0x{0:x08}", SerialNativeMethods.GetLastError()));
			}

			if (numBytesWritten != count)
			{
				throw new IOException(string.Format("Bytes written {0} was not equal to bytes to write {1}", numBytesWritten, count));
			}
		}

		#endregion
	}
}
