// Stand-in for the native half of this library (the modeller's link, engine and output dialog),
// which the repository does not hold. The modeller program is a host and is not rebuilt here: this
// class keeps the state that the wrapper's calls change, so that the managed code runs and can be
// tested. A modeller server's state (whether it was told to close) is kept here by process id; a
// link's own state (its process id and self-shutdown flag) is kept in its native block.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
	/// <summary>
	/// The link that the wrapper published last; null once a link is closed.
	/// </summary>
	internal static IMessageSerializer * g_mipc;

	// Process ids whose modeller server was told to close or shut itself down.
	private static ConcurrentDictionary<uint, bool> closedServers = new ConcurrentDictionary<uint, bool> ();

	// What the tests read: whether sync IPC is on, and whether the output dialog is shown and over
	// which parent window.
	internal static bool syncIpcEnabled;
	internal static bool dialogShown;
	internal static IntPtr dialogParent;

	// A link's own state, kept at the start of its native block.
	[StructLayout (LayoutKind.Sequential)]
	private struct Link
	{
		internal uint processId;
		internal bool selfShutdown;
	}

	static Module1 ()
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler (new EventHandler (Module1.Uninitialize));
	}

	private static void Uninitialize (object source, EventArgs arguments)
	{
		showhideModelerDialog (null, false, false);
		enableModelerSyncIpc (false);
	}

	internal static void * @new (ulong size)
	{
		return Marshal.AllocHGlobal ((IntPtr) (long) size).ToPointer ();
	}

	internal static void delete (void * memory)
	{
		Marshal.FreeHGlobal ((IntPtr) memory);
	}

	internal static ModelerIpc * constructModelerIpc (ModelerIpc * self, uint processId)
	{
		// Throws ArgumentException when no process has that id.
		Process.GetProcessById ((int) processId).Dispose ();
		Link * link = (Link *) self;
		link->processId = processId;
		link->selfShutdown = false;
		bool removed;
		closedServers.TryRemove (processId, out removed);
		return self;
	}

	internal static ModelerIpc * constructModelerIpc (ModelerIpc * self)
	{
		return constructModelerIpc (self, (uint) Process.GetCurrentProcess ().Id);
	}

	internal static bool isModelerServerEnabled (ModelerIpc * self)
	{
		if (self == null) {
			return false;
		}
		uint processId = ((Link *) self)->processId;
		if (closedServers.ContainsKey (processId)) {
			return false;
		}
		try {
			// Throws ArgumentException once the process has exited.
			Process.GetProcessById ((int) processId).Dispose ();
			return true;
		} catch (ArgumentException) {
			return false;
		}
	}

	internal static void enableModelerSelfShutdown (ModelerIpc * self, bool enable)
	{
		((Link *) self)->selfShutdown = enable;
	}

	internal static void closeModelerServer (ModelerIpc * self, uint timeout)
	{
		// Nothing to wait for here, so the timeout goes unused.
		closedServers[((Link *) self)->processId] = true;
	}

	internal static void destructModelerIpc (ModelerIpc * self)
	{
		if (((Link *) self)->selfShutdown) {
			closeModelerServer (self, 0xffffffff);
		}
	}

	internal static CModeler * constructModeler (CModeler * self, ICadApi * cadApi)
	{
		return self;
	}

	internal static void destructModeler (CModeler * self)
	{
	}

	internal static void enableModelerSyncIpc (bool enable)
	{
		syncIpcEnabled = enable;
	}

	internal static void showhideModelerDialog (HWND__ * parent, bool show, bool activate)
	{
		dialogShown = show;
		dialogParent = (IntPtr) parent;
	}
}
