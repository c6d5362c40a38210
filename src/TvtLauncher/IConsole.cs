namespace TvtLauncher {
  /// <summary>
  /// Represents the TVT client console.
  /// </summary>
  public interface IConsole {
    /// <summary>
    /// Logs the description and runs the specified action on <see cref="IConsole"/>.
    /// </summary>
    /// <param name="description">Description of the task.</param>
    /// <param name="action">Action to execute.</param>
    void Log(string description, System.Action action = null);

    /// <summary>
    /// Logs the description and runs the specified <see cref="Func{T}"/> on <see cref="IConsole"/>.
    /// </summary>
    /// <returns>The result of the <see cref="Func{T}"/>.</returns>
    T Log<T>(string description, System.Func<T> action);

    /// <summary>
    /// Activates and brings this <see cref="IConsole"/> to front.
    /// </summary>
    void ToFront();

    /// <summary>
    /// Shows the alerts on the screen.
    /// </summary>
    void Alert(string message, bool warning);
  }
}
