/*
 * Tests the registry protocol handler, config file lookup, the heartbeat timer and Program's
 * embedded assembly resolver. The handler test and the config test write to the real registry and
 * to a file beside the process.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace TvtLauncher.Tests {
  public class UtilTests {
    [Fact]
    public void InstallRegistersTheHandlerCommandAndUninstallRemovesIt() {
      // The executable path and "a b" contain spaces, so the expected command quotes them, along
      // with the "%1" placeholder.
      RegistryUtil.InstallProtocolHandler(@"C:\Program Files\TVT\TVT.exe", "https://tvtcc.example/WebApi/Tvt", "-no_host_verification", "a b");
      using (var command = Registry.ClassesRoot.OpenSubKey(@"tvt\shell\open\command")) {
        Assert.Equal(AppUtil.Quote(AppUtil.GetProcessFile()) + " -local \"C:\\Program Files\\TVT\\TVT.exe\" https://tvtcc.example/WebApi/Tvt \"%1\" -no_host_verification \"a b\"", command.GetValue(""));
      }
      using (var defaultIcon = Registry.ClassesRoot.OpenSubKey(@"tvt\DefaultIcon")) {
        Assert.Equal("\"" + AppUtil.GetProcessFile() + "\",1", defaultIcon.GetValue(""));
      }
      Assert.True(RegistryUtil.IsProtocolHandlerInstalled());

      RegistryUtil.UninstallProtocolHandler();
      Assert.False(RegistryUtil.IsProtocolHandlerInstalled());
    }

    [Fact]
    public void ConfigComesFromTheOptionOrFromTheFileBesideTheProcessWhenNoArgumentIsGiven() {
      // The option name matches regardless of case.
      Assert.Equal("run.cfg", AppUtil.GetConfigFile(new[] { "-CONFIG", "run.cfg" }));
      // A value that follows another option is not taken as a config file.
      Assert.Null(AppUtil.GetConfigFile(new[] { "-local", "run.cfg" }));
      var auto = AppUtil.GetAutoConfigFile();
      File.WriteAllLines(auto, new[] { "-cloud", @"C:\TVT\tvt.exe" });
      try {
        Assert.Equal(new[] { "-cloud", @"C:\TVT\tvt.exe" }, AppUtil.LoadArgsFromAutoConfigWhenEmpty(new string[0]));
        Assert.Equal(new[] { "-setup" }, AppUtil.LoadArgsFromAutoConfigWhenEmpty(new[] { "-setup" }));
      } finally {
        File.Delete(auto);
      }
    }

    [Fact]
    public void HeartBeatRunsItsActionUntilDisposed() {
      // Interlocked keeps the count exact if beats run on another thread.
      var beats = 0;
      var heartBeat = new HeartBeat(() => Interlocked.Increment(ref beats), 1);
      Thread.Sleep(2500);
      heartBeat.Dispose();
      var counted = beats;
      // With a one-second interval, waiting another 1.5 seconds would allow at least one more beat
      // if Dispose had not stopped the timer.
      Thread.Sleep(1500);

      Assert.True(counted >= 2);
      Assert.Equal(counted, beats);
    }

    [Fact]
    public void ReferencedAssembliesResolveFromTheEmbeddedResources() {
      // OnResolveAssembly is private, so it is reached by reflection.
      var resolve = typeof(Program).GetMethod("OnResolveAssembly", BindingFlags.NonPublic | BindingFlags.Static);

      var assembly = (Assembly)resolve.Invoke(null, new object[] { null, new ResolveEventArgs("WebApiTvt, Culture=neutral") });

      Assert.Equal("WebApiTvt", assembly.GetName().Name);
    }
  }
}
