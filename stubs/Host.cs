// Stand-in for the POS front program (the host) that loads the plugin, its API and its licence
// server, which refuses every module. The host's player sets terminal and restaurant.
using System;

namespace Resto.Front.Api {
  public interface IFrontPlugin : IDisposable {
  }

  public sealed record Terminal(Guid Id, string Name);

  public sealed record Restaurant(string CompanyName, Guid DepartmentId);

  public static class PluginContext {
    public static readonly HostLog Log = new();
    public static readonly HostOperations Operations = new();
  }

  public sealed class HostLog {
    public void Info(string message) => Console.WriteLine("INFO " + message);
    public void Warn(string message) => Console.WriteLine("WARN " + message);
    public void Error(string message, Exception exception) =>
      Console.WriteLine($"ERROR {message} {exception}");
  }

  public sealed class HostOperations {
    public Terminal Terminal { get; set; }
    public Restaurant Restaurant { get; set; }
    public Terminal GetHostTerminal() => Terminal;
    public Restaurant GetHostRestaurant() => Restaurant;
  }

  public static class LicenseServer {
    public static bool IsLicensed(int moduleId) => false;
  }
}

namespace Resto.Front.Api.Attributes {
  public sealed class PluginLicenseModuleIdAttribute(int moduleId) : Attribute {
    public int ModuleId { get; } = moduleId;
  }
}
