/*
 * Reads the licence module id from the plugin entry point's attribute and stops if the host
 * refuses it; otherwise it sets the host terminal and restaurant from the arguments and starts and
 * disposes the plugin once.
 */
using System;
using System.Reflection;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;

var moduleId = typeof(Plugin.EntryPoint).GetCustomAttribute<PluginLicenseModuleIdAttribute>().ModuleId;
if (!LicenseServer.IsLicensed(moduleId)) {
  Console.WriteLine($"Module {moduleId} is not licensed: the plugin is not loaded.");
  return;
}

PluginContext.Operations.Terminal = new Terminal(Guid.NewGuid(), args[0]);
PluginContext.Operations.Restaurant = new Restaurant(args[1], Guid.NewGuid());
new Plugin.EntryPoint().Dispose();
