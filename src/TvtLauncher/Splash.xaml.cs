using System.Windows.Controls;

namespace TvtLauncher {
  /// <summary>
  /// Interaction logic for Splash.xaml
  /// </summary>
  public partial class Splash : UserControl {
    public Splash() {
      this.InitializeComponent();
    }
  }
}
