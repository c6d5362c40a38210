/*
 * Setup dialog that installs or removes the tvt protocol handler through RegistryUtil. The
 * constructor fixes the mode, URL and extra arguments from the command line and sets the button
 * and status text. SetupB_Click then either runs the registry change through GuiUtil.ShutDown with
 * success and failure messages or, when no valid TVT executable is known, opens a file picker so
 * the next click can install.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace TvtLauncher {
  /// <summary>
  /// Interaction logic for SetupWindow.xaml
  /// </summary>
  public partial class SetupWindow : Window {
    private const  String SELECTED_FILE = "Selected execution file: ", 
                          INSTALL = "Install";

    private readonly Boolean isInstall;
    /// <summary>
    /// Not readonly: the file picker in SetupB_Click can replace it.
    /// </summary>
    private          String tvtExe  = AppUtil.GetTvtExe();
    private readonly String tvtUrl;
    private readonly String[] otherArgs;

    public SetupWindow(string[] args) {
      this.InitializeComponent();
      this.Splash.VersionInfo.Text = AppUtil.GetVersion();
      // Without arguments the dialog toggles: it uninstalls if the handler exists and installs
      // otherwise, using the built-in URL.
      if (args == null) {
        this.isInstall = !RegistryUtil.IsProtocolHandlerInstalled();
        this.tvtUrl = "https://tvtcc.example/WebApi/Tvt";
        this.otherArgs = new String[0];
      } else {
        this.isInstall = true;
        // With arguments it always installs; e.g. [-x] keeps the built-in URL and passes args
        // unchanged, while [u, -x] uses u as the URL and passes the rest through
        // AppUtil.RemoveFirst.
        if (args.Length == 0 || args[0].StartsWith("-")) {
          this.tvtUrl = "https://tvtcc.example/WebApi/Tvt";
          this.otherArgs = args;
        } else {
          this.tvtUrl = args[0];
          this.otherArgs = AppUtil.RemoveFirst(args);
        }
      }
      var isAdmin = AppUtil.IsAdministrator();
      this.SetupB.Content = this.isInstall ? INSTALL : "Uninstall";
      this.SetupB.IsEnabled = isAdmin;
      if (isAdmin) {
        if (this.isInstall) {
          if (AppUtil.CheckFile(this.tvtExe)) {
            this.SetupTB.Foreground = Brushes.Black;
            this.SetupTB.Text = SELECTED_FILE + this.tvtExe;
          } else {
            this.SetupTB.Text = "Please search for 'TVT.exe' to continue";
            // The button doubles as a Search action until a TVT executable passes CheckFile.
            this.SetupB.Content = "Search";
          }
        }
      } else {
        this.SetupTB.Text = this.isInstall ? "You need administrative rights to install" : "You need administrative rights to uninstall";
      }
    }

    private void SetupB_Click(object sender, RoutedEventArgs e) {
      if (isInstall) {
        if (AppUtil.CheckFile(this.tvtExe)) {
          GuiUtil.ShutDown(() => {
            RegistryUtil.InstallProtocolHandler(this.tvtExe, this.tvtUrl, this.otherArgs);
          }, "Installation successfully completed!", "Installation failed!");
        } else {
          var fileDialog = new Microsoft.Win32.OpenFileDialog();
          fileDialog.Filter = "TVT Executable|TVT.exe";
          if (fileDialog.ShowDialog() == true) {
            this.tvtExe = fileDialog.FileName;
            this.SetupTB.Foreground = Brushes.Black;
            this.SetupTB.Text = SELECTED_FILE + this.tvtExe;
            this.SetupB.Content = INSTALL;
          }
        }
      } else {
        GuiUtil.ShutDown(() => {
          RegistryUtil.UninstallProtocolHandler();
        }, "Uninstall successfully completed!", "Uninstall failed!");
      }
    }

    private void CloseB_Click(object sender, RoutedEventArgs e) {
      Application.Current.Shutdown();
    }
  }
}
