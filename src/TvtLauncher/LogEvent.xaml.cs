using System.Windows;
using System.Windows.Controls;

namespace TvtLauncher {
  /// <summary>
  /// Interaction logic for LogEvent.xaml: one step of the log and its outcome.
  /// </summary>
  public partial class LogEvent : UserControl {
    public LogEvent() {
      this.InitializeComponent();
      this.StatusM.Visibility = Visibility.Hidden;
    }

    public void SetLogMessage(string message) {
      this.EventTB.Text = message;
    }

    /// <summary>
    /// The check image is shown for success only.
    /// </summary>
    public void SetLogResult(bool success) {
      this.StatusTB.Text = success ? "OK" : "Failed";
      this.StatusM.Visibility = success ? Visibility.Visible : Visibility.Hidden;
    }
  }
}
