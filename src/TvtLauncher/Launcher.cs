using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Xml.Serialization;
using WebApiTvt;

namespace TvtLauncher {
  /// <summary>
  /// Runs TVT for a job link (-local) or for the cloud (-cloud) against the TVT web API; each
  /// step is logged on the <see cref="IConsole"/>.
  /// </summary>
  public class Launcher {
    private readonly IConsole console;
    private HttpClient client;

    public Launcher(IConsole console) {
      this.console = console;
    }

    /// <summary>
    /// Arguments: TVT_EXE, TVT_API, TVT_URL, options. Returns when TVT has exited and the result
    /// is posted.
    /// </summary>
    public void RunLocalTvt(string[] args) {
      this.Run(args, 3, () => {
        var version = this.CheckVersion();
        // TVT_URL is tvt://<job id>, at times with a trailing slash.
        var id = new JobIdentifier { JobId = args[2].Split(new[] { ':' }, 2).Last().Trim('/') };
        var job = this.console.Log("Loading job " + id.JobId, () => this.Send<Job>("Job", id));
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        var originals = job.Originals ?? new List<InFileObj>();
        var copies = job.Copies ?? new List<InFileObj>();
        foreach (var file in originals.Concat(copies)) {
          this.console.Log("Downloading file " + file.FileId, () => {
            file.TempFileName = Path.Combine(folder, file.FileId);
            File.WriteAllBytes(file.TempFileName, this.client.GetByteArrayAsync("File/" + file.FileId).GetAwaiter().GetResult());
          });
        }
        var reports = new[] { job.CreateReportHtml, job.CreateReportPdf, job.CreateReportXml };
        Func<List<InFileObj>, IEnumerable<InFile>> evaluated = files => files.SelectMany(f => new[] { f.CreateEvaluatedVersion, f.CreateXfdf });
        foreach (var output in reports.Concat(evaluated(originals)).Concat(evaluated(copies)).Where(f => f != null)) {
          output.TempFileName = Path.Combine(folder, output.Filename);
        }
        job.TempFileName = Path.Combine(folder, "Job.xml");
        using (var stream = File.Create(job.TempFileName)) {
          new XmlSerializer(typeof(Job)).Serialize(stream, job);
        }

        this.console.Log("Running TVT", () => {
          using (new HeartBeat(() => this.Send("HeartBeat", id).Dispose(), version.HeartBeatInMinutes * 60)) {
            using (var tvt = Process.Start(new ProcessStartInfo(args[0], AppUtil.Quote(job.TempFileName)) { UseShellExecute = false })) {
              tvt.WaitForExit();
            }
          }
        });
        this.console.ToFront();

        var result = new JobResult();
        this.Upload(reports, result.Reports);
        this.Upload(evaluated(originals), result.EvaluatedOriginals);
        this.Upload(evaluated(copies), result.EvaluatedCopies);
        var update = this.console.Log("Posting result", () => this.Send<ResultUpdate>("Result/" + id.JobId, result));
        if (!update.Update) {
          this.console.Alert("The job " + id.JobId + " was not updated.", true);
        }
      });
    }

    /// <summary>
    /// Arguments: TVT_EXE, TVT_API, CLD_API, API_KEY, options. Returns once TVT is started.
    /// </summary>
    public void RunCloudTvt(string[] args) {
      this.Run(args, 4, () => {
        this.CheckVersion();
        this.console.Log("Checking TVT license", () => {
          if (!RegistryUtil.IsLicenseInstalled("TVT", args[3])) {
            RegistryUtil.InstallLicense("TVT", args[3]);
          }
        });
        this.console.Log("Starting TVT", () => {
          Process.Start(new ProcessStartInfo(args[0], "-cloud " + AppUtil.Quote(args[2])) { UseShellExecute = false }).Dispose();
        });
      });
    }

    /// <summary>
    /// Runs the steps against TVT_API (args[1]); a failure is posted as an error and comes back
    /// as a <see cref="TicketException"/>, unless that post fails too.
    /// </summary>
    private void Run(string[] args, int positional, Action steps) {
      var handler = new HttpClientHandler();
      if (args.Skip(positional).Contains(AppUtil.OPTION_NO_HOST_VERIFICATION, StringComparer.OrdinalIgnoreCase)) {
        handler.ServerCertificateCustomValidationCallback = (message, certificate, chain, errors) => true;
      }
      using (this.client = new HttpClient(handler) { BaseAddress = new Uri(args[1] + "/") }) {
        try {
          steps();
        } catch (Exception e) {
          ResultTicket ticket;
          try {
            ticket = this.console.Log("Reporting error", () => this.Send<ResultTicket>("Error", new JobError { Message = e.Message }));
          } catch (Exception) {
            ticket = null;
          }
          if (ticket == null) {
            throw;
          }
          throw new TicketException(ticket.Ticket, e);
        }
      }
    }

    /// <summary>
    /// Warns when the service expects another launcher version, and goes on.
    /// </summary>
    private ResultVersion CheckVersion() {
      var version = this.console.Log("Checking version", () => this.Send<ResultVersion>("Version", null));
      if (version.Version != AppUtil.GetVersion()) {
        this.console.Alert(version.Message, true);
      }
      return version;
    }

    /// <summary>
    /// Uploads each output that TVT wrote and lists it in the result.
    /// </summary>
    private void Upload(IEnumerable<InFile> outputs, List<FileItem> items) {
      foreach (var output in outputs.Where(f => f != null && File.Exists(f.TempFileName))) {
        var upload = this.console.Log("Uploading " + output.Filename, () => this.Send<Upload>("File", new ByteArrayContent(File.ReadAllBytes(output.TempFileName))));
        items.Add(new FileItem { Filename = output.Filename, FileId = upload.FileId });
      }
    }

    /// <summary>
    /// GETs without a body, else POSTs it: bytes as they are, other values as JSON.
    /// </summary>
    private HttpResponseMessage Send(string uri, object body) {
      var response = (body == null ? this.client.GetAsync(uri) : this.client.PostAsync(uri, body as HttpContent ?? new ObjectContent<object>(body, new JsonMediaTypeFormatter()))).GetAwaiter().GetResult();
      response.EnsureSuccessStatusCode();
      return response;
    }

    private T Send<T>(string uri, object body) {
      using (var response = this.Send(uri, body)) {
        return response.Content.ReadAsAsync<T>().GetAwaiter().GetResult();
      }
    }
  }
}
