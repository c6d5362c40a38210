using System.Windows.Media;

namespace TvtLauncher.Properties {
  /// <summary>
  /// Brushes that the windows read with x:Static.
  /// </summary>
  public static class Resources {
    public static Brush fgGray { get; } = Brushes.Gray;

    public static Brush bgWhite { get; } = Brushes.White;
  }
}
