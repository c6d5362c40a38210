/*
 * Reads and writes Windows registry entries: the tvt URL protocol under HKEY_CLASSES_ROOT, which
 * makes tvt: links start this launcher, and a per-user license string under
 * HKEY_CURRENT_USER\Software\<key>. Install first deletes any existing tvt tree, so a reinstall
 * replaces the command rather than merging with stale subkeys.
 */
using System;
using Microsoft.Win32;

namespace TvtLauncher {
  public static class RegistryUtil {

    public static void InstallProtocolHandler(string tvtExe, string tvtUrl, params string[] otherArgs) {
      UninstallProtocolHandler();
      var launcher = AppUtil.GetProcessFile();
      // Windows substitutes the clicked link for %1; the quotes keep it a single argument, and
      // each of otherArgs is quoted and appended after it.
      var command = AppUtil.ToCommand(launcher, AppUtil.OPTION_LOCAL, tvtExe, tvtUrl, "\"%1\"");
      foreach (var a in otherArgs) {
        command += " " + AppUtil.Quote(a);
      }
      using (var tvtClasses = Registry.ClassesRoot) {
        using (var tvt = tvtClasses.CreateSubKey("tvt")) {
          tvt.SetValue("", "URL:TVT Launcher");
          tvt.SetValue("EditFlags", 0x210000, RegistryValueKind.DWord);
          using (var defaultIcon = tvt.CreateSubKey("DefaultIcon")) {
            // The icon value is the launcher path with icon index 1, and the empty URL Protocol
            // value marks tvt as a URL scheme.
            defaultIcon.SetValue("", "\"" + launcher + "\",1");
            tvt.SetValue("URL Protocol", "");
            using (var shell = tvt.CreateSubKey("shell")) {
              using (var open = shell.CreateSubKey("open")) {
                using (var commandKey = open.CreateSubKey("command")) {
                  commandKey.SetValue("", command);
                }
              }
            }
          }
        }
      }
    }

    public static void UninstallProtocolHandler() {
      using (var tvtClasses = Registry.ClassesRoot) {
        // Passing false makes a missing tvt key a no-op instead of an error.
        tvtClasses.DeleteSubKeyTree("tvt", false);
      }
    }

    public static Boolean IsProtocolHandlerInstalled() {
      using (var tvtClasses = Registry.ClassesRoot) {
        using (var tvt = tvtClasses.OpenSubKey("tvt")) {
          return tvt != null;
        }
      }
    }

    public static void InstallLicense(string key, string license) {
      using (var softwareCU = Registry.CurrentUser) {
        using (var software = softwareCU.OpenSubKey("Software", true)) {
          if (software != null) {
            // Does nothing if Software cannot be opened; otherwise it creates the key or
            // overwrites its license value.
            using (var tvtKey = software.OpenSubKey(key, true)) {
              if (tvtKey == null) {
                using (var licenses = software.CreateSubKey(key)) {
                  licenses.SetValue("license", license);
                }
              } else {
                tvtKey.SetValue("license", license);
              }
            }
          }
        }
      }
    }

    public static Boolean IsLicenseInstalled(string key, string license) {
      using (var softwareCU = Registry.CurrentUser) {
        using (var software = softwareCU.OpenSubKey("Software")) {
          if (software == null) {
            return false;
          }
          using (var tvtKey = software.OpenSubKey(key)) {
            // Equals on the stored object is false when the value is absent or is not a string.
            return tvtKey != null && license.Equals(tvtKey.GetValue("license"));
          }
        }
      }
    }
  }
}
