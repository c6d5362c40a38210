// A plain stand-in for the TVT desktop program, which can't be had here; it lets the launcher run.
// TVT.exe <job file>: reads the job and writes each output that has a TempFileName.
// TVT.exe -cloud <CLD_API>: prints the cloud API and whether a TVT licence is installed.
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Win32;
using WebApiTvt;

namespace Tvt {
  public static class Program {
    public static void Main(string[] args) {
      if (args[0] == "-cloud") {
        using (var tvt = Registry.CurrentUser.OpenSubKey(@"Software\TVT")) {
          Console.WriteLine("Cloud API: " + args[1] + ", licence " + (tvt?.GetValue("license") != null ? "installed" : "missing"));
        }
        return;
      }
      Job job;
      using (var stream = File.OpenRead(args[0])) {
        job = (Job)new XmlSerializer(typeof(Job)).Deserialize(stream);
      }
      var report = string.Join(Environment.NewLine,
        from original in job.Originals
        from copy in job.Copies
        select "Original " + original.FileId + ", copy " + copy.FileId + ": " +
          (File.ReadAllBytes(original.TempFileName).SequenceEqual(File.ReadAllBytes(copy.TempFileName)) ? "same" : "different"));
      foreach (var output in new[] { job.CreateReportHtml, job.CreateReportPdf, job.CreateReportXml }.Where(f => f?.TempFileName != null)) {
        File.WriteAllText(output.TempFileName, report);
      }
      foreach (var input in job.Originals.Concat(job.Copies)) {
        if (input.CreateEvaluatedVersion?.TempFileName != null) {
          File.Copy(input.TempFileName, input.CreateEvaluatedVersion.TempFileName, true);
        }
        if (input.CreateXfdf?.TempFileName != null) {
          File.WriteAllText(input.CreateXfdf.TempFileName, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<xfdf xmlns=\"http://ns.adobe.com/xfdf/\"><f href=\"" + input.FileId + "\"/></xfdf>\n");
        }
      }
    }
  }
}
