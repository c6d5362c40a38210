// A small working replacement of the TVT web API, which can't be had here, for trying and
// testing the launcher: TvtApi.exe <base url> <data folder>
// It serves the launcher's calls from and into the data folder: version.json, jobs/<JobId>.json,
// files/<FileId>, results/<JobId>.json and errors/<ticket>.txt.
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using WebApiTvt;

namespace TvtApi {
  public static class Program {
    public static void Main(string[] args) {
      var data = args[1];
      foreach (var folder in new[] { "jobs", "files", "results", "errors" }) {
        Directory.CreateDirectory(Path.Combine(data, folder));
      }
      var listener = new HttpListener();
      var prefix = args[0].TrimEnd('/') + "/";
      listener.Prefixes.Add(prefix);
      var basePath = new Uri(prefix).AbsolutePath;
      listener.Start();
      Console.WriteLine("Listening on " + args[0]);
      while (true) {
        var context = listener.GetContext();
        var call = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath.Substring(basePath.Length);
        try {
          Answer(context, call, data);
        } catch (Exception e) {
          Console.WriteLine(e);
          context.Response.StatusCode = 500;
        }
        Console.WriteLine(call + " -> " + context.Response.StatusCode);
        context.Response.Close();
      }
    }

    private static void Answer(HttpListenerContext context, string call, string data) {
      var parts = call.Split('/');
      var jobs = Path.Combine(data, "jobs");
      if (call == "GET Version") {
        Reply(context, File.ReadAllText(Path.Combine(data, "version.json")));
      } else if (call == "POST Job") {
        var job = Path.Combine(jobs, Read<JobIdentifier>(context).JobId + ".json");
        Reply(context, File.Exists(job) ? File.ReadAllText(job) : null);
      } else if (call.StartsWith("GET File/")) {
        var file = Path.Combine(data, "files", parts[1]);
        if (File.Exists(file)) {
          var bytes = File.ReadAllBytes(file);
          context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        } else {
          context.Response.StatusCode = 404;
        }
      } else if (call == "POST File") {
        var upload = new Upload { FileId = Guid.NewGuid().ToString(), Expiry = DateTime.UtcNow.AddDays(1) };
        using (var file = File.Create(Path.Combine(data, "files", upload.FileId))) {
          context.Request.InputStream.CopyTo(file);
        }
        Reply(context, JsonConvert.SerializeObject(upload));
      } else if (call == "POST HeartBeat") {
        Console.WriteLine("Heartbeat of job " + Read<JobIdentifier>(context).JobId);
      } else if (call.StartsWith("POST Result/")) {
        var known = File.Exists(Path.Combine(jobs, parts[1] + ".json"));
        if (known) {
          File.WriteAllText(Path.Combine(data, "results", parts[1] + ".json"), JsonConvert.SerializeObject(Read<JobResult>(context)));
        }
        Reply(context, JsonConvert.SerializeObject(new ResultUpdate { Update = known }));
      } else if (call == "POST Error") {
        var ticket = new ResultTicket { Ticket = Guid.NewGuid().ToString("N") };
        File.WriteAllText(Path.Combine(data, "errors", ticket.Ticket + ".txt"), Read<JobError>(context).Message);
        Reply(context, JsonConvert.SerializeObject(ticket));
      } else {
        context.Response.StatusCode = 404;
      }
    }

    private static T Read<T>(HttpListenerContext context) {
      using (var reader = new StreamReader(context.Request.InputStream)) {
        return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
      }
    }

    /// <summary>
    /// Answers the JSON text, or 404 for null.
    /// </summary>
    private static void Reply(HttpListenerContext context, string json) {
      if (json == null) {
        context.Response.StatusCode = 404;
        return;
      }
      var bytes = Encoding.UTF8.GetBytes(json);
      context.Response.ContentType = "application/json; charset=utf-8";
      context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }
  }
}
