/*
 * Plugin entry point: the constructor sets up Serilog (Sentry plus the iiko sink), the view
 * session and the NewPay context, then starts NewPay, handing it a shared stack of disposables.
 * Any startup exception is logged through the host log and swallowed, so construction never
 * throws. Dispose undoes this in reverse: stop NewPay, dispose the stack, shut down the view
 * session, flush the logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Awesome.Iiko.ViewSession;
using Plugin.Extension;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using Serilog.Events;
using SentrySerilog = Sentry.Serilog;

namespace Plugin {
  [PluginLicenseModuleId(61040018)]
  public sealed class EntryPoint : IFrontPlugin {
    /// <summary>
    /// Dispose pops this stack, so the items pushed last are disposed first.
    /// </summary>
    private readonly Stack<IDisposable> subscriptions;

    public EntryPoint() {
      subscriptions = new Stack<IDisposable>();

      // A failure at any step skips all later steps, including NewPay.Main.Run.
      try {
        InitializeComponents();
        ViewSession.Initialize();

        NewPay.Main.Run(subscriptions);

        // Warning meets the Sentry MinimumEventLevel set below, so this start record becomes a
        // Sentry event, not just a breadcrumb.
        Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}", "iiko-fps",
          "0.4.7.2", "market");
      } catch (Exception e) {
        PluginContext.Log.Error(e.Message, e);
      }
    }

    /// <summary>
    /// Инициализация компонентов.
    /// Объекты, которые должны создаваться до запуска NewPay, создаются здесь.
    /// </summary>
    private void InitializeComponents() {
      InitializeLogger();

      NewPay.PluginContext.Initialize();
    }

    private static void InitializeLogger() {
      Log.Logger = new LoggerConfiguration()
        .Enrich.WithProperty("ProjectName", "iiko-fps")
        .Enrich.WithProperty("SourceName", "plugin")
        .Enrich.WithProperty("ReleaseVersion", "0.4.7.2")
        .Enrich.WithProperty("ReleaseType", "market")
        .WriteTo.Sentry(item => {
          item.Dsn = "https://SENTRY_PUBLIC_KEY@sentry.example/SENTRY_PROJECT_ID";
          item.SendDefaultPii = true;
          item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
          item.MaxBreadcrumbs = 300;
          item.Environment = "market";
          item.Release = "0.4.7.2";
          // Records from Information up are kept as breadcrumbs (up to 300); only Warning and
          // above are sent as events.
          item.MinimumBreadcrumbLevel = LogEventLevel.Information;
          item.MinimumEventLevel = LogEventLevel.Warning;

          item.DefaultTags.Add("ProjectName", "iiko-fps");
          item.DefaultTags.Add("SourceName", "plugin");
          item.DefaultTags.Add("ReleaseVersion", "0.4.7.2");
          item.DefaultTags.Add("ReleaseType", "market");

          AddIikoTags(item);
        })
        .WriteTo.IikoSink()
        .CreateLogger();
    }

    private static void AddIikoTags(SentrySerilog.SentrySerilogOptions item) {
      // The host is queried once, when the logger is configured, so these tags stay fixed for the
      // logger's lifetime.
      var terminal = PluginContext.Operations.GetHostTerminal();
      item.DefaultTags.Add("TerminalId", terminal.Id.ToString());
      item.DefaultTags.Add("TerminalName", terminal.Name);

      var restaurant = PluginContext.Operations.GetHostRestaurant();
      item.DefaultTags.Add("CompanyName", restaurant.CompanyName);
      item.DefaultTags.Add("DepartmentId", restaurant.DepartmentId.ToString());
    }

    /// <inheritdoc />
    public void Dispose() {
      // Each teardown step has its own try, so one failure doesn't stop the later steps;
      // InvalidComObjectException is dropped without logging.
      try {
        NewPay.Main.Stop();
      } catch (System.Runtime.InteropServices.InvalidComObjectException) {
        // ignore
      } catch (Exception e) {
        PluginContext.Log.Error(e.Message, e);
      }

      while (subscriptions.Any()) {
        try {
          subscriptions.Pop().Dispose();
        } catch (System.Runtime.InteropServices.InvalidComObjectException) {
          // ignore
        } catch (Exception e) {
          PluginContext.Log.Error(e.Message, e);
        }
      }

      try {
        ViewSession.Shutdown();
      } catch (Exception e) {
        PluginContext.Log.Error(e.Message, e);
      }

      // After this the static logger is closed, so the final message goes to the host log instead.
      Log.CloseAndFlush();

      PluginContext.Log.Info("Plugin stopped.");
    }
  }
}
