/*
 * NewPay keeps its own static copy of the host operations and a Serilog logger tagged with the
 * Main type, and logs the host terminal's name when it starts and stops. Initialize must run
 * before Run or Stop, since both read these properties.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api;
using Serilog;

namespace NewPay {
  /// <summary>
  /// NewPay's host operations and logger, made before it runs.
  /// </summary>
  public static class PluginContext {
    public static HostOperations Operations { get; private set; }
    public static ILogger Log { get; private set; }

    public static void Initialize() {
      Operations = Resto.Front.Api.PluginContext.Operations;
      Log = Serilog.Log.ForContext(typeof(Main));
    }
  }

  public static class Main {
    public static void Run(Stack<IDisposable> subscriptions) {
      // If the host has no terminal, reading Name throws here.
      PluginContext.Log.Information("NewPay started on terminal {TerminalName}",
        PluginContext.Operations.GetHostTerminal().Name);
    }

    public static void Stop() {
      PluginContext.Log.Information("NewPay stopped on terminal {TerminalName}",
        PluginContext.Operations.GetHostTerminal().Name);
    }
  }
}
