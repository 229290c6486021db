/*
 * Drives the wrapper classes only through their public calls, then checks the outcome both in
 * their own answers and in the statics that Module1 keeps. Tests that use this process's id share
 * one closedServers entry, so each link constructor clears it again before the next test reads it.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Xunit;

// The tests share Module1's statics.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public unsafe class ModelerIpcMTests
{
	[Fact]
	public void LinkToProcessIsEnabledUntilItExits ()
	{
		// A separate sleeping process gives a link something to kill, after which GetProcessById
		// fails and the link reports its server disabled.
		using (Process child = Process.Start ("sleep", "30"))
		using (ModelerIpcM link = new ModelerIpcM ((uint) child.Id)) {
			Assert.True (link.IsServerEnabled ());
			Assert.True (Module1.g_mipc == (IMessageSerializer *) link.GetIpc ());
			child.Kill ();
			child.WaitForExit ();
			Assert.False (link.IsServerEnabled ());

			IMessageSerializer * published = Module1.g_mipc;
			// int.MaxValue is taken as an id no process has, so construction throws before a new
			// link could replace the published one.
			Assert.Throws<ArgumentException> (() => new ModelerIpcM (int.MaxValue));
			Assert.True (Module1.g_mipc == published);
		}
		using (ModelerIpcM current = new ModelerIpcM ()) {
			Assert.True (current.IsServerEnabled ());
		}
	}

	[Fact]
	public void CloseServerDisablesServerAndSyncIpc ()
	{
		using (ModelerIpcM link = new ModelerIpcM ()) {
			// Sync IPC is switched on first so that the assertion below shows CloseServer turning
			// it off.
			Module1.enableModelerSyncIpc (true);
			link.CloseServer ();
			Assert.False (link.IsServerEnabled ());
			Assert.False (Module1.syncIpcEnabled);
		}
	}

	[Fact]
	public void SelfShutdownDecidesWhetherClosingEndsTheServer ()
	{
		// All three links share this process's id, so only the inner link disposed with
		// self-shutdown on marks it closed, and that also disables other.
		using (ModelerIpcM other = new ModelerIpcM ()) {
			using (ModelerIpcM link = new ModelerIpcM ()) {
				link.enabledisableSelfShutdown (false);
			}
			Assert.True (other.IsServerEnabled ());
			using (ModelerIpcM link = new ModelerIpcM ()) {
				link.enabledisableSelfShutdown (true);
			}
			Assert.False (other.IsServerEnabled ());
		}
	}

	[Fact]
	public void CloseAndDisposeTearTheLinkDownOnce ()
	{
		foreach (Action<ModelerIpcM> teardown in new Action<ModelerIpcM>[] { link => link.Close (), link => link.Dispose () }) {
			ModelerIpcM link = new ModelerIpcM ();
			Module1.enableModelerSyncIpc (true);
			teardown (link);
			Assert.True (link.GetIpc () == null);
			Assert.True (Module1.g_mipc == null);
			Assert.False (link.IsServerEnabled ());
			Assert.False (Module1.syncIpcEnabled);
			// Teardowns after the first must not throw.
			teardown (link);
			link.Close ();
			link.Dispose ();
		}
	}

	[Fact]
	public void DroppedLinkIsTornDownByTheCollector ()
	{
		// Made on another thread, so that no stack slot of this one keeps it alive.
		Thread thread = new Thread (() => new ModelerIpcM ());
		thread.Start ();
		thread.Join ();
		// Once the thread ends nothing references the link, so only its finalizer can clear
		// g_mipc.
		Assert.True (Module1.g_mipc != null);
		GC.Collect ();
		GC.WaitForPendingFinalizers ();
		Assert.True (Module1.g_mipc == null);
	}

	[Fact]
	public void DialogIsShownOverItsParentAndHiddenOnClose ()
	{
		using (VmOutDialogManager dialog = new VmOutDialogManager ()) {
			dialog.ShowDialog ((IntPtr) 0x1234);
			Assert.True (Module1.syncIpcEnabled);
			Assert.True (Module1.dialogShown);
			Assert.Equal ((IntPtr) 0x1234, Module1.dialogParent);
			dialog.Close ();
			Assert.False (Module1.dialogShown);
		}
	}

	[Fact]
	public void ModelBuilderFreesItsModelerOnce ()
	{
		ModelBuilder builder = new ModelBuilder ();
		Assert.True (builder.modeler != null);
		builder.Close ();
		Assert.True (builder.modeler == null);
		builder.Dispose ();
	}

	[Fact]
	public void UnloadHandlersHideDialogAndStopSyncIpc ()
	{
		using (VmOutDialogManager dialog = new VmOutDialogManager ()) {
			dialog.ShowDialog ((IntPtr) 0x1234);
			// Invokes the unload handler directly; the assertions expect it to run
			// Module1.Uninitialize, which hides the dialog and stops sync IPC.
			typeof (CrtImplementationDetails.ModuleUninitializer).GetMethod ("SingletonDomainUnload", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke (CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer, new object[] { null, EventArgs.Empty });
			Assert.False (Module1.dialogShown);
			Assert.False (Module1.syncIpcEnabled);
		}
	}
}
