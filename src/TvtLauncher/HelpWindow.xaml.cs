/*
 * Shows the command line reference in a window, filling in the file names of the running launcher
 * and of the .cfg file it reads automatically, and lists the exit codes from the ExitCode enum.
 */
using System.IO;

namespace TvtLauncher {
    public partial class HelpWindow {
        public HelpWindow() {
            InitializeComponent();

            // Only the file names are shown, not full directories; for launcher.exe the two values
            // are launcher.cfg and launcher.exe.
            string autoCfg = Path.GetFileName(AppUtil.GetAutoConfigFile());
            string autoRun = Path.GetFileName(AppUtil.GetProcessFile());

            // The option names here are spelled out by hand, separate from the OPTION_ constants
            // in AppUtil, so both must change together; the exit code list is generated from the
            // enum, so new codes appear here automatically.
            HelpText.Text =
                "Command Line Parameter Reference\n" +
                "--------------------------------\n" +
                "Start Parameters:\n" +
                " 1) -local <TVT_EXE> <TVT_API> <TVT_URL> [-no_host_verification]\n" +
                " 2) -cloud <TVT_EXE> <TVT_API> <CLD_API> <API_KEY> [-no_host_verification]\n" +
                " 3) -config <RUN_CFG>\n" +
                " 4) -setup [<TVT_API>] [-no_host_verification]\n" +
                " 5) -help\n" +
                " 6*) -install <TVT_EXE> [<TVT_API>] [-no_host_verification]\n" +
                " 7*) -uninstall\n" +
                "  * Silent Mode (Exit Code:" + AppUtil.CreateExitCodeText() + ")\n" +
                "\n" +
                "Example Values:\n" +
                " TVT_EXE -> C:\\TVT\\tvt.exe\n" +
                " TVT_API -> https://tvtcc.welritor.com/WebApi/Tvt\n" +
                " TVT_URL -> tvt://00000000-0000-0000-0000-000000000000\n" +
                " CLD_API -> https://...\n" +
                " API_KEY -> ***\n" +
                " RUN_CFG -> C:\\TVT\\launcher.cfg\n" +
                "\n" +
                "Example Content of File <RUN_CFG> (Use line break as an argument separator)\n" +
                " -cloud\n" +
                " C:\\TVT\\tvt.exe\n" +
                " https://tvtcc.welritor.com/WebApi/Tvt\n" +
                " https://...\n" +
                " ***\n" +
                "\n" +
                "Additional Information\n" +
                "----------------------\n" +
                "A configuration file named '" + autoCfg + "' located in the same directory as '" + autoRun + "' is used automatically.\n" +
                "This is equivalent to using the start parameters '-config " + autoCfg + "'.\n" + 
                "\n" +
                "The option '-no_host_verification' should not be used in production environments!\n" +
                "\n" +
                "Contact\n" +
                "-------\n" +
                "Example Software GmbH\n" +
                "www.welritor.com";
        }

        /// <summary>
        /// Closing the help ends the whole application, not just this window.
        /// </summary>
        private void CloseB_Click(object sender, System.Windows.RoutedEventArgs e) {
            System.Windows.Application.Current.Shutdown();
        }
    }
}
