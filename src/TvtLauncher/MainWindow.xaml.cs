/*
 * Main launcher window acting as the IConsole: callers on any thread log steps and raise alerts,
 * and every change to the window is queued to the UI thread with Dispatcher.BeginInvoke.
 * ShowRunShutdown shows the window, runs the supplied work on a background task with this window
 * as its console, then shuts the application down whether the work succeeded or threw.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace TvtLauncher {
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window, IConsole {
    public MainWindow() {
      this.InitializeComponent();
      this.Splash.VersionInfo.Text = AppUtil.GetVersion();
    }

    public void Alert(string message, bool warning) {
      this.Dispatcher.BeginInvoke(new Action(() => {
        this.Activate();
        this.WindowState = WindowState.Normal;
        // Topmost is set only while the alert call runs, bringing the window in front of others
        // without leaving it pinned there.
        this.Topmost = true;
        if (warning) {
          GuiUtil.AlertWarning(message);
        } else {
          GuiUtil.AlertInfo(message);
        }
        this.Topmost = false;
      }));
    }

    public void Log(string description, Action action) {
      this.Log(description, () => {
        action?.Invoke();
        return action;
      });
    }

    public T Log<T>(string description, Func<T> action) {
      LogEvent log = null;
      this.Dispatcher.BeginInvoke(new Action(() => {
        log = new LogEvent();
        log.SetLogMessage(description);
        this.LogConsole.Children.Add(log);
        this.TerminalSV.ScrollToBottom();
      }));
      try {
        // The action runs on the calling thread; its status update is queued after the entry's
        // creation, and log? covers an entry that is not yet set.
        var result = action.Invoke();
        this.Dispatcher.BeginInvoke(new Action(() => {
          log?.SetLogResult(true);
          this.TerminalSV.ScrollToBottom();
        }));
        return result;
      } catch (Exception e) {
        this.Dispatcher.BeginInvoke(new Action(() => {
          log?.SetLogResult(false);
          this.TerminalSV.ScrollToBottom();
        }));
        throw e;
      }
    }

    public void ToFront() {
      this.Dispatcher.BeginInvoke(new Action(() => {
        this.Activate();
        this.WindowState = WindowState.Normal;
        this.Topmost = true;
      }));
    }

    public void ShowRunShutdown(Action<IConsole> action) {
      this.Show();
      Task.Factory.StartNew(() => {
        try {
          action(this);
          this.Dispatcher.BeginInvoke(new Action(() => {
            Application.Current.Shutdown();
          }));
        } catch (Exception e) {
          this.Dispatcher.BeginInvoke(new Action(() => {
            var message = e.Message;
            // A TicketException adds its Ticket to the error dialog's caption; any other exception
            // passes null.
            var ticket = (e as TicketException)?.Ticket;
            GuiUtil.AlertError(message, ticket != null ? "Error (Support ticket: " + ticket + ")" : null);
            Application.Current.Shutdown();
          }));
        }
      });
    }
  }
}
