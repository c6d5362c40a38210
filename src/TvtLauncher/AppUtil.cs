/*
 * Static helpers for the launcher: reading the start arguments, either as given or line by line
 * from a .cfg file named after the running executable and placed beside it, locating TVT.exe in
 * that same directory, quoting arguments into one command string, checking administrator rights,
 * and listing exit codes for help text. Most path helpers start from the current process's main
 * module file, so their results depend on where the launcher executable lies.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;

namespace TvtLauncher {
    public static class AppUtil {

        public const string OPTION_NO_HOST_VERIFICATION = "-no_host_verification";

        public const string OPTION_INSTALL      = "-install";
        public const string OPTION_UNINSTALL    = "-uninstall";
        public const string OPTION_CONFIG         = "-config";
        public const string OPTION_CLOUD          = "-cloud";
        public const string OPTION_LOCAL          = "-local";
        public const string OPTION_SETUP          = "-setup";

        public const string TVT_API_URI = "https://tvtcc.welritor.com/WebApi/Tvt";

        public const string TVT_EXE = "TVT.exe";

        /// <summary>
        /// Returns the second argument only when there are at least two and the first equals
        /// -config ignoring case; for example {"-CONFIG", "C:\TVT\launcher.cfg"} yields the path,
        /// while {"-config"} alone yields null.
        /// </summary>
        public static string GetConfigFile(string[] args) {
            return (args.Length > 1) && OPTION_CONFIG.Equals(args[0], StringComparison.OrdinalIgnoreCase) ? args[1] : null;
        }

        /// <summary>
        /// Only an empty argument list falls back to the auto config file; each line of that file,
        /// blank ones included, becomes one argument, and a missing file returns the empty list
        /// unchanged.
        /// </summary>
        public static string[] LoadArgsFromAutoConfigWhenEmpty(string[] args) {
            if (args.Length != 0)
                return args;

            string autoCfg = GetAutoConfigFile();
            if (!CheckFile(autoCfg))
                return args;

            return File.ReadAllLines(autoCfg);
        }

        public static string GetProcessFile() {
            return Process.GetCurrentProcess().MainModule.FileName;
        }
        /// <summary>
        /// For C:\TVT\launcher.exe this gives C:\TVT\launcher.cfg.
        /// </summary>
        public static string GetAutoConfigFile() {
            string autoFile = GetProcessFile();
            string dir = Path.GetDirectoryName(autoFile);
            char   dsc = Path.DirectorySeparatorChar;
            return dir + dsc + Path.GetFileNameWithoutExtension(autoFile) + ".cfg";
        }

        public static string GetTvtExe() {
            string dir = Path.GetDirectoryName(GetProcessFile());
            char   dsc = Path.DirectorySeparatorChar;
            return dir + dsc + TVT_EXE;
        }

        public static bool CheckFile(string fileName) {
            return (fileName != null) && File.Exists(fileName);
        }

        public static bool IsAdministrator() {
            WindowsIdentity  identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Quotes the elements in place, so the caller's array is changed, then joins them with
        /// single spaces.
        /// </summary>
        public static string ToCommand(params string[] args) {
            for (int i = 0; i < args.Length; i++)
                args[i] = Quote(args[i]);
            return string.Join(" ", args);
        }

        public static string Quote(string arg) {
            // https://learn.microsoft.com/en-us/archive/blogs/twistylittlepassagesallalike/everyone-quotes-command-line-arguments-the-wrong-way
            if (arg.Contains(" ") && !(arg.StartsWith("\"") && arg.EndsWith("\"")))
                return '"' + arg + '"';
            else
                return arg;
        }

        public static string[] RemoveFirst(string[] args) {
            if (args.Length == 0)
                return args;

            string[] newArgs = new string[args.Length - 1];
            Array.Copy(args, 1, newArgs, 0, newArgs.Length);
            return newArgs;
        }

        public static string GetCurrentUser() {
            return Path.GetFileName(WindowsIdentity.GetCurrent().Name).ToUpper();
        }

        public static string GetVersion() {
            return Process.GetCurrentProcess().MainModule.FileVersionInfo.FileVersion;
        }

        /// <summary>
        /// Yields " 0=OK 1=ERROR_ADM 2=ERROR_ARG 3=FATAL" with a leading space, in enum order.
        /// </summary>
        public static string CreateExitCodeText() {
            string txt = "";
            foreach (ExitCode code in Enum.GetValues(typeof(ExitCode)))
                txt += " " + ((int)code) + "=" + code;
            return txt;
        }

        public enum ExitCode {
            OK        = 0,
            ERROR_ADM = 1,
            ERROR_ARG = 2,
            FATAL     = 3
        }
    }
}
