/*
 * Wraps natively allocated modeler objects for managed callers. ModelerIpcM and ModelBuilder each
 * allocate raw memory with Module1.@new, sized by the opaque structs below, and construct the
 * native object in place. They keep the pointer and later run the native destructor before
 * Module1.delete; Close, Dispose and the finalizer all share that teardown and null the pointer,
 * so repeats skip the free. ModelerIpcM also publishes its pointer in the shared Module1.g_mipc,
 * and both it and VmOutDialogManager toggle enableModelerSyncIpc, so these classes act on common
 * native state. ModuleUninitializer runs registered handlers when the application domain unloads
 * or the process exits.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

using System;
using System.Collections;
using Microsoft.VisualC;

// Class Encapsulating ModelerIpc class
public class ModelerIpcM : IDisposable
{
     /// <summary>
     /// Owned native object. It is null after allocation returned null and after teardown. Every
     /// member passes it to Module1 as is, so calls such as IsServerEnabled after Close receive
     /// null.
     /// </summary>
     unsafe ModelerIpc * ipc;
     /// <summary>
     /// Allocates sizeof(ModelerIpc), which is 136 bytes given the StructLayout Size below, then
     /// constructs the object in that memory with the process id.
     /// </summary>
     unsafe public  ModelerIpcM (uint processId)
	     {    ModelerIpc * memory = (ModelerIpc *) Module1.@new ((ulong) sizeof (ModelerIpc));
ModelerIpc * created = null;
bool constructed = false;
try {
	// When allocation yields null, construction is skipped and constructed still becomes true, so
	// both ipc and g_mipc end up null rather than the constructor throwing.
	if (memory != null) {
		created = Module1.constructModelerIpc (memory, processId);
	}
	// Only reached when constructModelerIpc returned normally. Otherwise the finally block frees the
	// uninitialised memory, which constructModelerIpc never owned.
	constructed = true;
} finally {
	if (!constructed) {
		Module1.delete (memory);
	}
}
this.ipc = created;
// g_mipc is process-wide: a later instance overwrites it, and closing any instance sets it to null
// even if another instance published its pointer afterwards.
Module1.g_mipc = (IMessageSerializer *) created;
}
     /// <summary>
     /// Same as the process-id constructor, but calls the one-argument constructModelerIpc overload.
     /// </summary>
     unsafe public  ModelerIpcM ()
	     {    ModelerIpc * memory = (ModelerIpc *) Module1.@new ((ulong) sizeof (ModelerIpc));
ModelerIpc * created = null;
bool constructed = false;
try {
	if (memory != null) {
		created = Module1.constructModelerIpc (memory);
	}
	constructed = true;
} finally {
	if (!constructed) {
		Module1.delete (memory);
	}
}
this.ipc = created;
Module1.g_mipc = (IMessageSerializer *) created;
}
     /// <summary>
     /// Turns synchronous IPC off on every call, even when the object was already freed; only the
     /// native teardown is guarded by the null check.
     /// </summary>
     public  unsafe void Close ()
	     {    Module1.enableModelerSyncIpc (false);
{
		ModelerIpc * current = this.ipc;
		if (current != null) {
			// destructModelerIpc runs before delete, so native teardown sees a live object.
			Module1.destructModelerIpc (current);
			Module1.delete (current);
			// Clearing the field makes a later Close, Dispose or finalizer skip destruct and
			// delete, so the native object is freed once.
			this.ipc = null;
			Module1.g_mipc = null;
		}
	}
}
	/// <summary>
	/// Finalizer path with the same steps as Close, reached through Dispose(false) on the finalizer
	/// thread.
	/// </summary>
	private  unsafe void FinalizeNative ()
{    Module1.enableModelerSyncIpc (false);
{
		ModelerIpc * current = this.ipc;
		if (current != null) {
			Module1.destructModelerIpc (current);
			Module1.delete (current);
			this.ipc = null;
			Module1.g_mipc = null;
		}
	}
}
	 /// <summary>
	 /// Returns the raw pointer without giving up ownership; a caller's copy dangles once Close or
	 /// Dispose frees the object.
	 /// </summary>
	 public  unsafe ModelerIpc * GetIpc ()
	     {    return this.ipc;
}
	/// <summary>
	/// The native result is marshalled as a one-byte boolean.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	 public  unsafe bool IsServerEnabled ()
	     {    return Module1.isModelerServerEnabled (this.ipc);
}
	 public  unsafe void enabledisableSelfShutdown ([MarshalAs(UnmanagedType.U1)] bool bEnable)
	     {       Module1.enableModelerSelfShutdown (this.ipc, bEnable);
    }

	 /// <summary>
	 /// 0xffffffff is passed as is to closeModelerServer. The link object stays allocated, so Close
	 /// or Dispose is still needed to free it.
	 /// </summary>
	 public  unsafe void CloseServer ()
	     {    Module1.closeModelerServer (this.ipc, 0xffffffff);
Module1.enableModelerSyncIpc (false);
}
	[HandleProcessCorruptedStateExceptions()]
	protected virtual  unsafe void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
	     {    if (disposing) {
		Module1.enableModelerSyncIpc (false);
{
			ModelerIpc * current = this.ipc;
			if (current != null) {
				Module1.destructModelerIpc (current);
				Module1.delete (current);
				this.ipc = null;
				Module1.g_mipc = null;
			}
		}
	} else {
		 FinalizeNative();
	}
}

	~ModelerIpcM ()
{
	Dispose (false);
}

	public void Dispose()
{  

	Dispose(true);
	// After Dispose(true) the finalizer is suppressed; had it run, it would find ipc null and only
	// turn sync IPC off again.
	GC.SuppressFinalize(this);
}
}


/// <summary>
/// Holds no fields; each method forwards to Module1, so any instance's Close or Dispose issues the
/// same hide call regardless of which instance showed the dialog.
/// </summary>
public class VmOutDialogManager : IDisposable
{
     public VmOutDialogManager ()
        {
    }
    public  unsafe void Close ()
	     {    Module1.showhideModelerDialog (null, false, false);
}

	private  unsafe void FinalizeDialog ()
{    Module1.showhideModelerDialog (null, false, false);
}
	 /// <summary>
	 /// Enables synchronous IPC before showing, passing the caller's window handle as the parent;
	 /// IntPtr.Zero becomes a null parent. Neither Close nor Dispose turns sync IPC back off.
	 /// </summary>
	 public  unsafe void ShowDialog (IntPtr parent)
	     {    Module1.enableModelerSyncIpc (true);
Module1.showhideModelerDialog ((HWND__ *) parent.ToPointer (), true, true);
}

	/// <summary>
	/// Both branches make the identical hide call with a null parent.
	/// </summary>
	[HandleProcessCorruptedStateExceptions()]
	protected virtual  unsafe void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
	     {    if (disposing) {
		Module1.showhideModelerDialog (null, false, false);
} else {
		 FinalizeDialog();
	}
}

	~VmOutDialogManager ()
{
	Dispose (false);
}

	public void Dispose()
{  
	Dispose(true);
	GC.SuppressFinalize(this);
}
}


/// <summary>
/// Owns one native CModeler built with constructModeler(memory, null). The modeler field is public,
/// so callers can read or overwrite the pointer that Close frees.
/// </summary>
public class ModelBuilder : IDisposable
{
     public unsafe CModeler * modeler;
     unsafe public  ModelBuilder ()
	     {    CModeler * memory = (CModeler *) Module1.@new ((ulong) sizeof (CModeler));
CModeler * created = null;
bool constructed = false;
try {
	if (memory != null) {
		created = Module1.constructModeler (memory, null);
	}
	constructed = true;
} finally {
	if (!constructed) {
		Module1.delete (memory);
	}
}
// When allocation yields null, modeler stays null and Close, Dispose and the finalizer do nothing.
this.modeler = created;
}
     /// <summary>
     /// destructModeler runs before delete. Clearing the field afterwards makes repeat calls no-ops.
     /// </summary>
     public  unsafe void Close ()
	     {    {
		CModeler * current = this.modeler;
		if (current != null) {
			Module1.destructModeler (current);
			Module1.delete (current);
			this.modeler = null;
		}
	}
}
	private  unsafe void FinalizeModeler ()
{    {
		CModeler * current = this.modeler;
		if (current != null) {
			Module1.destructModeler (current);
			Module1.delete (current);
			this.modeler = null;
		}
	}
}
	/// <summary>
	/// Both branches destroy and then delete the modeler; the finalizer branch reaches the same
	/// steps through FinalizeModeler.
	/// </summary>
	[HandleProcessCorruptedStateExceptions()]
	protected virtual  unsafe void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
	     {    if (disposing) {
		{
			CModeler * current = this.modeler;
			if (current != null) {
				Module1.destructModeler (current);
				Module1.delete (current);
				this.modeler = null;
			}
		}
	} else {
		 FinalizeModeler();
	}
}

	~ModelBuilder ()
{
	Dispose (false);
}

	public void Dispose()
{  
	Dispose(true);
	GC.SuppressFinalize(this);
}
}


namespace CrtImplementationDetails
{
/// <summary>
/// Singleton stack of EventHandler callbacks run at domain unload or process exit. Because it
/// derives from Stack, enumeration starts at the top, so the handler added last runs first.
/// </summary>
internal class ModuleUninitializer : Stack
{
	[SecuritySafeCritical()]
	internal  void AddHandler (EventHandler handler)
	{       bool lockTaken = false;  RuntimeHelpers.PrepareConstrainedRegions();
		try {
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(@lock,ref lockTaken);
			// PrepareDelegate readies the handler for a constrained execution region before it is
			// stored, rather than when it is invoked during unload.
			RuntimeHelpers.PrepareDelegate(handler);
		    Push(handler);
		} finally {
  if (lockTaken) {  Monitor.Exit(@lock);
}
		}

	}

	[SecurityCritical()]
	static ModuleUninitializer ()
	{
		// The lock is created before the singleton, so AddHandler and SingletonDomainUnload always
		// find it set.
		@lock = new object();
		_ModuleUninitializer = new ModuleUninitializer();
	}

	private static object @lock;
	internal static ModuleUninitializer _ModuleUninitializer;

	[SecuritySafeCritical()]
	private ModuleUninitializer ()
	{
		// The same handler is attached to both events, and the stack is never cleared, so
		// registered handlers can run on DomainUnload and again on ProcessExit.
		EventHandler handler = new EventHandler(SingletonDomainUnload);
		AppDomain.CurrentDomain.DomainUnload += handler;
		AppDomain.CurrentDomain.ProcessExit += handler;
	}

	[PrePrepareMethod()]
	[SecurityCritical()]
	private void SingletonDomainUnload (object source, EventArgs arguments)
	{
		bool lockTaken = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try {
			RuntimeHelpers.PrepareConstrainedRegions();
			Monitor.Enter(@lock, ref lockTaken);
			// Handlers run while the lock is held; if one throws, the finally releases the lock
			// and the remaining handlers are skipped.
			foreach (EventHandler handler in this) {
				handler(source, arguments);
			}
		} finally {
			if (lockTaken) {
				Monitor.Exit(@lock);
			}
		}
	}
}

	/// <summary>
	/// Opaque 8-byte block: Size fixes the native size, the single field only sets alignment, and
	/// managed code never reads it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct LanguageSupport
{
	private long data;

}
}

	/// <summary>
	/// Each opaque block below follows the same pattern: the Size attribute sets the bytes
	/// occupied, e.g. NativeBlock32 takes 32 bytes though its only field is an 8-byte long.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock32
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 33)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock33
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 36)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock36
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 41)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock41
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 66)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock66
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 68)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock68
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 74)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock74
{
	private long data;

}
	/// <summary>
	/// Blocks with an int field get 4-byte alignment instead of 8, with Size still giving the
	/// total, here 20 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 20)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock20A
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 20)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock20B
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock28
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 12)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock12
{
	private int data;

}
	/// <summary>
	/// ModelBuilder allocates sizeof(CModeler), so this Size sets the 424 bytes handed to
	/// constructModeler.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 424)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	public struct CModeler
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 216)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct CWnd
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct CadApiEvents
{
	private long data;

}
	/// <summary>
	/// Used only through pointers: ShowDialog casts its IntPtr parent to HWND__*.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct HWND__
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct ICLRRuntimeHost
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct ICadApi
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct ICorRuntimeHost
{
	private long data;

}
	/// <summary>
	/// ModelerIpcM casts its ModelerIpc pointer to this type when storing it in g_mipc.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct IMessageSerializer
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct IUnknown
{
	private long data;

}
	/// <summary>
	/// ModelerIpcM allocates sizeof(ModelerIpc), so this Size sets the 136 bytes handed to
	/// constructModelerIpc.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 136)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	public struct ModelerIpc
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 96)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct SharedIPC
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _EXCEPTION_POINTERS
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _GUID
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 64)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _IMAGE_DOS_HEADER
{
	private short data;

}
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _RTL_CRITICAL_SECTION
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct __s_GUID
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 36)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _s__CatchableType
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 36)]
	[NativeCppClass]
	[UnsafeValueType]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _s__RTTIBaseClassDescriptor2
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 20)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _s__RTTIClassHierarchyDescriptor
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 36)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _s__RTTICompleteObjectLocator2
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 28)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _s__ThrowInfo
{
	private int data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct NativeBlock8A
{
	private long data;

}

namespace ATL
{
	/// <summary>
	/// Opaque 72-byte block with no readable members, like the others in this namespace.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 72)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct CAtlComModule
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct NativeBlock8B
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct NativeBlock8C
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct IAtlStringMgr
{
	private long data;

}
	[StructLayout(LayoutKind.Sequential, Size = 72)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(65)]
	internal struct _ATL_OBJMAP_ENTRY30
{
	private long data;

}
}

namespace VidLib
{
	/// <summary>
	/// Opaque 56-byte block following the same fixed-size pattern.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 56)]
	[NativeCppClass]
	[DebugInfoInPDB()]
	[MiscellaneousBits(64)]
	internal struct NativeBlock56
{
	private long data;

}
}
