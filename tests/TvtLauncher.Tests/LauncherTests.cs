/*
 * Each test gets a fresh temporary data folder and its own TvtApi.exe server on a free loopback
 * port. The server is stopped in Dispose. A test seeds jobs and files into the data folder, runs a
 * Launcher with the TVT.exe found beside the test assembly, and then checks what the server wrote
 * back into results/, files/ and errors/. TestConsole records step descriptions and alerts instead
 * of showing anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using WebApiTvt;
using Xunit;

namespace TvtLauncher.Tests {
  /// <summary>
  /// Runs the launcher against the TVT web API replacement and the TVT stand-in of stubs/.
  /// </summary>
  public class LauncherTests : IDisposable {
    private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    private readonly string tvt = Path.Combine(Bin, "TVT.exe");
    private readonly string data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    private readonly string api;
    private readonly Process server;
    private readonly TestConsole console = new TestConsole();

    public LauncherTests() {
      var free = new TcpListener(IPAddress.Loopback, 0);
      free.Start();
      // Binding to port 0 lets the system pick a free port, and the listener is stopped so the
      // server can take that port; the server strips the /WebApi/Tvt base path from every call.
      this.api = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/WebApi/Tvt";
      free.Stop();
      // Version "0.0" is expected to differ from the launcher's own version, so every run raises
      // the "Please update" alert; a one-minute heartbeat means a beat every 60 seconds.
      File.WriteAllText(Path.Combine(this.data, "version.json"), JsonConvert.SerializeObject(new ResultVersion { Version = "0.0", Message = "Please update", HeartBeatInMinutes = 1 }));
      this.server = Process.Start(new ProcessStartInfo(Path.Combine(Bin, "TvtApi.exe"), this.api + " " + this.data) { UseShellExecute = false, RedirectStandardOutput = true });
      // The server prints its first line only after its listener has started, so reading it keeps
      // the test from calling a port that is not listening yet.
      this.server.StandardOutput.ReadLine();
    }

    public void Dispose() {
      this.server.Kill();
    }

    private string Data(params string[] path) {
      return Path.Combine(new[] { this.data }.Concat(path).ToArray());
    }

    [Fact]
    public void LocalRunUploadsWhatTvtWroteAndStoresTheResult() {
      foreach (var id in new[] { "o1", "o2", "c2" }) {
        File.WriteAllText(this.Data("files", id), id);
      }
      File.WriteAllText(this.Data("files", "c1"), "o1");
      // Only the HTML report is requested and o2 asks for no outputs, so one report and one
      // evaluated original are expected.
      var job = new Job {
        JobId = "j1",
        CreateReportHtml = new InFile { Filename = "report.html" },
        Originals = new List<InFileObj> { new InFileObj { FileId = "o1", CreateEvaluatedVersion = new InFile { Filename = "o1.pdf" } }, new InFileObj { FileId = "o2" } },
        Copies = new List<InFileObj> { new InFileObj { FileId = "c1", CreateXfdf = new InFile { Filename = "c1.xfdf" } }, new InFileObj { FileId = "c2", CreateEvaluatedVersion = new InFile { Filename = "c2.pdf" } } },
      };
      File.WriteAllText(this.Data("jobs", "j1.json"), JsonConvert.SerializeObject(job));

      // The trailing slash checks that the launcher trims the URL to the job id j1.
      new Launcher(this.console).RunLocalTvt(new[] { this.tvt, this.api, "tvt://j1/" });

      var result = JsonConvert.DeserializeObject<JobResult>(File.ReadAllText(this.Data("results", "j1.json")));
      Func<FileItem, string> text = item => File.ReadAllText(this.Data("files", item.FileId));
      Assert.Equal("report.html", result.Reports.Single().Filename);
      Assert.Contains("Original o1, copy c1: same", text(result.Reports[0]));
      Assert.Contains("Original o2, copy c2: different", text(result.Reports[0]));
      Assert.Equal(new[] { "o1.pdf:o1" }, result.EvaluatedOriginals.Select(f => f.Filename + ":" + text(f)));
      // Order follows the Copies list; for each file the evaluated version comes before the XFDF,
      // and here c1 has only an XFDF while c2 has only a PDF.
      Assert.Equal(new[] { "c1.xfdf", "c2.pdf" }, result.EvaluatedCopies.Select(f => f.Filename));
      Assert.Contains("href=\"c1\"", text(result.EvaluatedCopies[0]));
      Assert.Equal("c2", text(result.EvaluatedCopies[1]));
      // Only the version alert is expected; the job is known, so the result post reports an update
      // and adds no alert.
      Assert.Equal(new[] { "Please update" }, this.console.Alerts);
    }

    [Fact]
    public void UnknownJobEndsInTheTicketOfTheStoredError() {
      // With no jobs/unknown.json the server answers 404, the failed step posts an error, and the
      // launcher throws with the ticket it got back.
      var e = Assert.Throws<TicketException>(() => new Launcher(this.console).RunLocalTvt(new[] { this.tvt, this.api, "tvt://unknown" }));

      Assert.Contains("404", File.ReadAllText(this.Data("errors", e.Ticket + ".txt")));
      Assert.Contains("404", e.Message);
    }

    [Fact]
    public void CloudRunInstallsTheLicenseAndStartsTvt() {
      // The skip-verification option only matters for HTTPS; the API here is plain HTTP.
      new Launcher(this.console).RunCloudTvt(new[] { this.tvt, this.api, "https://cloud.example/api", "api-key-of-the-test", AppUtil.OPTION_NO_HOST_VERIFICATION });

      // This checks the registry of the machine that runs the test.
      Assert.True(RegistryUtil.IsLicenseInstalled("TVT", "api-key-of-the-test"));
      // RunCloudTvt does not wait for TVT, so starting it is the last logged step.
      Assert.Equal("Starting TVT", this.console.Steps.Last());
    }

    private class TestConsole : IConsole {
      public readonly List<string> Steps = new List<string>();
      public readonly List<string> Alerts = new List<string>();

      public void Log(string description, Action action = null) {
        // Actions without a result go through the generic overload with a dummy 0, so Steps lists
        // both kinds in call order.
        this.Log(description, () => { action?.Invoke(); return 0; });
      }

      public T Log<T>(string description, Func<T> action) {
        // The description is recorded before the action runs, so a step that throws still appears.
        this.Steps.Add(description);
        return action();
      }

      public void ToFront() {
      }

      public void Alert(string message, bool warning) {
        this.Alerts.Add(message);
      }
    }
  }
}
