/*
 * Data shapes for a job: a Job holds its id, project name, automatic flags, options, three report
 * file slots and lists of originals and copies, each an InFileObj with a file id and its own
 * output file slots. The classes hold no logic, and their lists stay null until set, unlike those
 * in JobResult.
 */
using System.Collections.Generic;

namespace WebApiTvt {
    public class Job {
        public string JobId { get; set; }

        public string ProjectName { get; set; }

        public bool AutoCompare { get; set; }
        public bool AutoFinalize { get; set; }

        public Options Options { get; set; }

        public InFile CreateReportHtml { get; set; }
        public InFile CreateReportPdf { get; set; }
        public InFile CreateReportXml { get; set; }

        public List<InFileObj> Originals { get; set; }
        public List<InFileObj> Copies { get; set; }

        public string TempFileName { get; set; }

        public Job() {
        }
    }

    public class InFileObj {
        public InFile CreateEvaluatedVersion { get; set; }
        public InFile CreateXfdf { get; set; }

        public string FileId { get; set; }

        public string TempFileName { get; set; }

        public InFileObj() {
        }
    }

    public class InFile {
        public string Filename { get; set; }

        public string TempFileName { get; set; }

        public InFile() {
        }
    }
}
