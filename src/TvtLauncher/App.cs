/*
 * Chooses at startup what the launcher does, based on its command-line arguments or on a config
 * file whose lines take their place. The first argument names the mode, and the rest are passed on
 * without it. Cloud and local runs go through MainWindow.ShowRunShutdown with a Launcher. Install
 * and uninstall change the protocol handler registration and end the process with an exit code.
 * Unknown or too-short arguments show the help window.
 */
using System;
using System.IO;
using System.Windows;

namespace TvtLauncher
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var args = e.Args;

            // Config file
            var configFile = AppUtil.GetConfigFile(args);
            args = AppUtil.LoadArgsFromAutoConfigWhenEmpty(args);
            if (configFile != null)
            {
                if (AppUtil.CheckFile(configFile))
                {
                    args = File.ReadAllLines(configFile);
                }
                else
                {
                    GuiUtil.ShutdownError($"File '{configFile}' does not exist!");
                    return;
                }
            }

            if (args.Length > 0)
            {
                switch (args[0].ToLower())
                {
                    case AppUtil.OPTION_CLOUD:
                        // The count includes the option word, so RunCloudTvt receives at least
                        // four arguments; with fewer, the break falls through to the help window.
                        if (args.Length >= 5)
                        {
                            new MainWindow().ShowRunShutdown(x => new Launcher(x).RunCloudTvt(AppUtil.RemoveFirst(args)));
                            return;
                        }
                        break;

                    case AppUtil.OPTION_LOCAL:
                        if (args.Length >= 4)
                        {
                            new MainWindow().ShowRunShutdown(x => new Launcher(x).RunLocalTvt(AppUtil.RemoveFirst(args)));
                            return;
                        }
                        break;

                    case AppUtil.OPTION_SETUP:
                        new SetupWindow(AppUtil.RemoveFirst(args)).Show();
                        return;

                    case AppUtil.OPTION_INSTALL:
                        DoSilent(() => Install(AppUtil.RemoveFirst(args)));
                        return;
                       
                    case AppUtil.OPTION_UNINSTALL:
                        DoSilent(() => Uninstall());
                        return;
                }

                new HelpWindow().Show();
                return;
            }

            // With no arguments at all, setup opens with no preset values.
            new SetupWindow(null).Show();
        }

        private AppUtil.ExitCode Install(string[] args)
        {
            if (args.Length < 1)
            {
                return AppUtil.ExitCode.ERROR_ARG;
            }

            var tvtPath = args[0];

            if (!AppUtil.CheckFile(tvtPath))
            {
                return AppUtil.ExitCode.ERROR_ARG;
            }

            var apiUrl = "https://tvtcc.example/WebApi/Tvt";
            args = AppUtil.RemoveFirst(args);
            // An optional second argument that does not start with a dash replaces the default API
            // URL; any remaining arguments go to the handler as extra options.
            if (args.Length > 0 && !args[0].StartsWith("-"))
            {
                apiUrl = args[0];
                args = AppUtil.RemoveFirst(args);
            }

            RegistryUtil.InstallProtocolHandler(tvtPath, apiUrl, args);
            return AppUtil.ExitCode.OK;
        }

        private AppUtil.ExitCode Uninstall()
        {
            if (RegistryUtil.IsProtocolHandlerInstalled())
            {
                RegistryUtil.UninstallProtocolHandler();
            }
            return AppUtil.ExitCode.OK;
        }

        private void DoSilent(Func<AppUtil.ExitCode> action)
        {
            AppUtil.ExitCode exitCode;

            try
            {
                // Without administrator rights the action is not run; any exception becomes FATAL,
                // and the resulting code is used as the process exit code.
                exitCode = AppUtil.IsAdministrator() ? action.Invoke() : AppUtil.ExitCode.ERROR_ADM;
            }
            catch
            {
                exitCode = AppUtil.ExitCode.FATAL;
            }

            Application.Current.Shutdown((int)exitCode);
        }
    }
}
