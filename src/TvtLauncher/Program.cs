/*
 * Entry point that loads referenced assemblies from resources embedded in this executable;
 * AssemblyResolve is hooked before App starts so that later failed loads reach the handler.
 */
using System;
using System.Reflection;

namespace TvtLauncher {
  public class Program {

    [STAThread]
    public static void Main() {
      AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
      App.Main();
    }

    private static Assembly OnResolveAssembly(Object sender, ResolveEventArgs args) {
      var thisAssembly = Assembly.GetExecutingAssembly();
      var assemblyName = new AssemblyName(args.Name);
      var path = assemblyName.Name + ".dll";
      // Non-invariant cultures get a folder prefix, e.g. culture de gives de\Foo.resources.dll.
      if (!assemblyName.CultureInfo.Equals(System.Globalization.CultureInfo.InvariantCulture)) {
        path = String.Format("{0}\\{1}", assemblyName.CultureInfo, path);
      }
      using (var stream = thisAssembly.GetManifestResourceStream(path)) {
        // Returning null lets the runtime report the load as failed.
        if (stream == null) {
          return null;
        }
        using (var array = new System.IO.MemoryStream()) {
          stream.CopyTo(array);
          return Assembly.Load(array.ToArray());
        }
      }
    }
  }

}
