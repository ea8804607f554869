/*
 * Drives the plugin entry point against the host's static context. Each test sends console output,
 * where the host log writes, into its own buffer, sets a terminal and restaurant, and then checks
 * what the plugin wrote on start, error and stop.
 */
using System;
using System.IO;
using Resto.Front.Api;
using Xunit;

namespace Plugin.Tests {
  // One class, since the host is static.
  public class EntryPointTests {
    private readonly StringWriter hostLog = new();

    public EntryPointTests() {
      // xUnit builds a new instance for each test, so each test reads only its own output.
      Console.SetOut(hostLog);
      PluginContext.Operations.Terminal = new Terminal(Guid.NewGuid(), "Front 7");
      PluginContext.Operations.Restaurant = new Restaurant("Company", Guid.NewGuid());
    }

    [Fact]
    public void StartsAndStops() {
      new EntryPoint().Dispose();

      var log = hostLog.ToString();
      Assert.Contains("WARN Start project:", log);
      Assert.Contains("INFO NewPay started on terminal \"Front 7\"", log);
      // EndsWith checks that the stop message is the last line written.
      Assert.EndsWith("INFO Plugin stopped." + Environment.NewLine, log);
    }

    [Fact]
    public void SerilogErrorReachesHostLog() {
      using (new EntryPoint()) {
        Serilog.Log.Error(new InvalidOperationException("declined"), "Payment {Id} failed", 42);
      }

      // The host's Error writes the exception after the message, separated by one space.
      Assert.Contains("ERROR Payment 42 failed System.InvalidOperationException: declined",
        hostLog.ToString());
    }

    [Fact]
    public void StartupFailureIsLogged() {
      // With no terminal the startup fails, yet Dispose must still log the stop.
      PluginContext.Operations.Terminal = null;

      var plugin = new EntryPoint();
      var startLog = hostLog.ToString();
      plugin.Dispose();

      Assert.Contains("ERROR ", startLog);
      Assert.DoesNotContain("Start project", startLog);
      Assert.EndsWith("INFO Plugin stopped." + Environment.NewLine, hostLog.ToString());
    }
  }
}
