using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace MeldaRo.NativeMethods.DynamicLoader {
    /// <summary>
    /// A native library that is loaded at run time (LoadLibrary on Windows, dlopen elsewhere) and whose exported functions are called through delegates.
    /// </summary>
    public sealed class DynamicNativeLibrary : IDisposable
    {
        private const int RtldNow = 2;

        private static readonly bool IsWindows = Path.DirectorySeparatorChar == '\\';

        private IntPtr myHandle;

        public DynamicNativeLibrary(string fileName)
        {
            // dlopen does not search the application's folder as LoadLibrary does
            myHandle = IsWindows ? LoadLibrary(fileName) : dlopen(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName), RtldNow);
            if (myHandle == IntPtr.Zero)
            {
                string error = IsWindows ? new Win32Exception(Marshal.GetLastWin32Error()).Message : Marshal.PtrToStringAnsi(dlerror());
                throw new DllNotFoundException(string.Format("Could not load {0}: {1}", fileName, error));
            }
        }

        /// <summary>Gets a delegate of type <typeparamref name="T"/> that calls the exported function <paramref name="functionName"/>.</summary>
        public T GetDelegateForFunction<T>(string functionName) where T : class
        {
            IntPtr function = IsWindows ? GetProcAddress(myHandle, functionName) : dlsym(myHandle, functionName);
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
                if (IsWindows)
                {
                    FreeLibrary(myHandle);
                }
                else
                {
                    dlclose(myHandle);
                }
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

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlsym(IntPtr handle, string symbol);

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();
    }
}
