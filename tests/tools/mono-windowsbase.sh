#!/usr/bin/env bash
# Test environment only: Mono's WindowsBase throws NotImplementedException in Dispatcher.BeginInvoke(Delegate, object[]),
# which 007's LogFile (the CPU conversion's log) calls. This writes a copy into OUTDIR whose method queues the delegate
# as Mono's BeginInvoke(DispatcherPriority, Delegate) does (a queue that nothing runs under the WPF stand-in), so the
# CPU conversion runs in the tests. Run by the test project after ../shared/tools/wpf-standin/make.sh.
# usage: bash mono-windowsbase.sh OUTDIR
set -eu
WORK=$(mktemp -d)
cp "$(ls /usr/lib/mono/gac/Mono.Cecil/0.11*/Mono.Cecil.dll | tail -1)" "$WORK/"
cat > "$WORK/patch.cs" <<'CS'
using System.Linq; using Mono.Cecil; using Mono.Cecil.Cil;
class Patch {
  static void Main(string[] a) {
    var assembly = AssemblyDefinition.ReadAssembly(a[0]);
    var dispatcher = assembly.MainModule.GetType("System.Windows.Threading.Dispatcher");
    var target = dispatcher.Methods.Single(m => m.Name == "BeginInvoke" && m.Parameters.Count == 2 && m.Parameters[0].ParameterType.Name == "Delegate" && m.Parameters[1].ParameterType.IsArray);
    var queue = dispatcher.Methods.Single(m => m.Name == "BeginInvoke" && m.Parameters.Count == 2 && m.Parameters[0].ParameterType.Name == "DispatcherPriority" && m.Parameters[1].ParameterType.Name == "Delegate");
    target.Body = new MethodBody(target);
    var il = target.Body.GetILProcessor();
    il.Emit(OpCodes.Ldarg_0); il.Emit(OpCodes.Ldc_I4, 9 /* DispatcherPriority.Normal */); il.Emit(OpCodes.Ldarg_1); il.Emit(OpCodes.Call, queue); il.Emit(OpCodes.Ret);
    assembly.Write(a[1]);
  }
}
CS
mcs -nologo -out:"$WORK/patch.exe" -r:"$WORK/Mono.Cecil.dll" "$WORK/patch.cs"
mono "$WORK/patch.exe" /usr/lib/mono/4.5/WindowsBase.dll "$1/WindowsBase.dll"
rm -rf "$WORK"
