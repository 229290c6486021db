// Does a host program's part: reaches the modeller of a process (the id given, else this process)
// through the library's public classes.
using System;

static class Example
{
	static int Main (string[] args)
	{
		try {
			using (ModelBuilder builder = new ModelBuilder ())
			using (ModelerIpcM link = args.Length > 0 ? new ModelerIpcM (uint.Parse (args[0])) : new ModelerIpcM ())
			using (VmOutDialogManager dialog = new VmOutDialogManager ()) {
				Console.WriteLine ("enabled: " + link.IsServerEnabled ());
				link.enabledisableSelfShutdown (false);
				// A console program has no window to show the dialog over.
				dialog.ShowDialog (IntPtr.Zero);
				dialog.Close ();
				link.CloseServer ();
				Console.WriteLine ("enabled: " + link.IsServerEnabled ());
			}
			return 0;
		} catch (ArgumentException exception) {
			Console.WriteLine (exception.Message);
			return 1;
		}
	}
}
