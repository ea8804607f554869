// Replacement for the Sentry.Serilog package (not served): a Serilog sink that hands events and
// breadcrumbs to the Sentry package, and closes it when the logger is disposed.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Sentry.Serilog {
  public sealed class SentrySerilogOptions : SentryOptions {
    public LogEventLevel MinimumBreadcrumbLevel { get; set; }
    public LogEventLevel MinimumEventLevel { get; set; }
  }

  internal sealed class SentrySink(SentrySerilogOptions options, IDisposable sdk)
    : ILogEventSink, IDisposable {
    // Serilog has Verbose below Debug.
    public void Emit(LogEvent logEvent) {
      var message = logEvent.RenderMessage();
      if (logEvent.Level >= options.MinimumEventLevel) {
        SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) {
          Message = message,
          Level = (SentryLevel)Math.Max(0, (int)logEvent.Level - 1)
        });
      } else if (logEvent.Level >= options.MinimumBreadcrumbLevel) {
        SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)Math.Max(-1, (int)logEvent.Level - 2));
      }
    }

    public void Dispose() => sdk.Dispose();
  }
}

namespace Serilog {
  public static class SentrySinkExtensions {
    public static LoggerConfiguration Sentry(this LoggerSinkConfiguration configuration,
      Action<SentrySerilogOptions> configure) {
      var options = new SentrySerilogOptions();
      configure(options);
      return configuration.Sink(new SentrySink(options, SentrySdk.Init(options)));
    }
  }
}
