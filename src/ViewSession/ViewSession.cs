/*
 * Runs a background thread that only waits on an event until Shutdown sets it and joins the
 * thread. Initialize resets the event first, so a restart after a shutdown waits again.
 */
using System.Threading;

namespace Awesome.Iiko.ViewSession {
  /// <summary>
  /// The plugin's own thread for its views.
  /// </summary>
  public static class ViewSession {
    private static readonly ManualResetEventSlim shutdown = new ManualResetEventSlim();
    private static Thread thread;

    public static void Initialize() {
      shutdown.Reset();
      thread = new Thread(() => shutdown.Wait()) { IsBackground = true, Name = "ViewSession" };
      thread.Start();
    }

    public static void Shutdown() {
      // Shutdown before Initialize, or a second Shutdown, returns at once.
      if (thread == null) {
        return;
      }

      shutdown.Set();
      thread.Join();
      thread = null;
    }
  }
}
