/*
 * Wraps a native logic engine that is loaded at run time from LogicEngine.<version>.dll, so the
 * version "2" loads LogicEngine.2.dll. The constructor looks up each exported function by name and
 * binds it to a Cdecl delegate held in a readonly field, and callers invoke those fields directly.
 * The version getter calls its private delegate again on each read. Dispose hands release of the
 * library to DynamicNativeLibrary.
 */
using System;
using System.Runtime.InteropServices;

using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;

using MeldaRo.NativeMethods.DynamicLoader;

namespace MeldaRo.NativeMethods {

    public class LogicEngine : IDisposable {

        /// <summary>
        /// Only a pointer to the array's data reaches native code, and no length is passed
        /// alongside it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AddFunctionBlockDelegate (
             byte[] pConfigData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AddIoMappingDelegate (
             byte[] pBitMappingData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void DeInitDelegate ();

        /// <summary>
        /// Callback type passed to Init so the native side can report errors. The caller must keep
        /// the delegate instance referenced while native code may still call it, or the garbage
        /// collector can collect it.
        /// </summary>
        public delegate void ErrorReportDelegate(
            uint errorNumber,
            uint details);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate uint GetFunctionBlockExecutionTimeDelegate (
            FunctionBlockTypes functionBlockType);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void GetLogicEngineVersionDelegate(ref LogicVersionInfo pLogic);

        /// <summary>
        /// I1 marshals the native return as a one-byte bool rather than the default four-byte BOOL.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        public delegate bool GetPortStateDelegate(
            IoTypes type,
            uint number,
            uint index);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InitDelegate(
            ErrorReportDelegate errorFunction,
            PortStateChangedDelegate portStateChangedFunction,
            bool isVerfied);

        /// <summary>
        /// Filled in place by the native version function through a ref pointer, so its two uint
        /// fields are laid out sequentially in declared order.
        /// </summary>
        public struct LogicVersionInfo {
            public uint Major;
            public uint Minor;
        }

        public delegate void PortStateChangedDelegate(
            IoTypes type,
            uint number,
            uint index,
            bool isActive);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ProcessDelegate(uint simTime);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SetInputDelegate(
            IoTypes type,
            uint number,
            uint index,
            bool isActive);

        private readonly DynamicNativeLibrary myLibrary;

        private readonly GetLogicEngineVersionDelegate myGetLogicEngineVersionPrivate;
        
        public readonly AddFunctionBlockDelegate AddFunctionBlock;
        public readonly AddIoMappingDelegate AddIoMapping;
        public readonly DeInitDelegate DeInit;
        public readonly GetFunctionBlockExecutionTimeDelegate GetFunctionBlockExecutionTime;
        public readonly GetPortStateDelegate GetPortState;
        public readonly InitDelegate Init;
        public readonly ProcessDelegate Process;
        public readonly SetInputDelegate SetInput;
        
        public LogicEngine (string version) {
            myLibrary = new DynamicNativeLibrary (string.Format ("LogicEngine.{0}.dll", version));
            
            myGetLogicEngineVersionPrivate = myLibrary.GetDelegateForFunction<GetLogicEngineVersionDelegate>("GetLogicEngineVersion");
            Init = myLibrary.GetDelegateForFunction<InitDelegate>("Init");
            // The export looked up here is spelled Deinit, unlike the field name.
            DeInit = myLibrary.GetDelegateForFunction<DeInitDelegate>("Deinit");
            AddFunctionBlock = myLibrary.GetDelegateForFunction<AddFunctionBlockDelegate>("AddFunctionBlock");
            AddIoMapping = myLibrary.GetDelegateForFunction<AddIoMappingDelegate>("AddIoMapping");
            Process = myLibrary.GetDelegateForFunction<ProcessDelegate>("Process");
            SetInput = myLibrary.GetDelegateForFunction<SetInputDelegate>("SetInput");
            GetPortState = myLibrary.GetDelegateForFunction<GetPortStateDelegate>("GetPortState");
            GetFunctionBlockExecutionTime = myLibrary.GetDelegateForFunction<GetFunctionBlockExecutionTimeDelegate>("GetFunctionBlockExecutionTime");
        }

        /// <summary>
        /// Calls into the native library on every read and returns the Major and Minor values it
        /// wrote into a zeroed struct.
        /// </summary>
        public LogicVersionInfo LogicVersion {
						get {
								LogicVersionInfo version = new LogicVersionInfo();
								myGetLogicEngineVersionPrivate.Invoke(ref version);
								return version;
						}
				}

        /// <summary>
        /// Releases the loaded library through DynamicNativeLibrary. This class holds no other
        /// resources.
        /// </summary>
        public void Dispose () {
            myLibrary.Dispose();
        }
    }
}
