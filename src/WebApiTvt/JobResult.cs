/*
 * Output lists of a job: reports, evaluated originals and evaluated copies, each a file name with
 * an id.
 */
using System.Collections.Generic;

namespace WebApiTvt {
    public class JobResult {
        /// <summary>
        /// All three lists start empty, so callers may add to them without null checks.
        /// </summary>
        public JobResult() {
            this.Reports = new List<FileItem>();
            this.EvaluatedOriginals = new List<FileItem>();
            this.EvaluatedCopies = new List<FileItem>();
        }

        public List<FileItem> Reports { get; set; }

        public List<FileItem> EvaluatedOriginals { get; set; }
        
        public List<FileItem> EvaluatedCopies { get; set; }
    }

    public class FileItem {
        public string Filename { get; set; }

        public string FileId { get; set; }

        public FileItem() {
        }
    }
}
