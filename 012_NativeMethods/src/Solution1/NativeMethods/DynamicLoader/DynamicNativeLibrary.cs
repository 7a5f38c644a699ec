using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MeldaRo.NativeMethods.DynamicLoader {
    /// <summary>
    /// A native library that is loaded at run time (LoadLibrary) and whose exported functions are called through delegates.
    /// </summary>
    public sealed class DynamicNativeLibrary : IDisposable
    {
        private IntPtr myHandle;

        public DynamicNativeLibrary(string fileName)
        {
            myHandle = LoadLibrary(fileName);
            if (myHandle == IntPtr.Zero)
            {
                throw new DllNotFoundException(string.Format("Could not load {0}: {1}", fileName, new Win32Exception(Marshal.GetLastWin32Error()).Message));
            }
        }

        /// <summary>Gets a delegate of type <typeparamref name="T"/> that calls the exported function <paramref name="functionName"/>.</summary>
        public T GetDelegateForFunction<T>(string functionName) where T : class
        {
            IntPtr function = GetProcAddress(myHandle, functionName);
            if (function == IntPtr.Zero)
            {
                throw new EntryPointNotFoundException(string.Format("Function {0} not found", functionName));
            }
            return Marshal.GetDelegateForFunctionPointer<T>(function);
        }

        public void Dispose()
        {
            if (myHandle != IntPtr.Zero)
            {
                FreeLibrary(myHandle);
                myHandle = IntPtr.Zero;
            }
        }

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);

        [DllImport("kernel32", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool FreeLibrary(IntPtr module);
    }
}
