/*
 * Pairs a file id with an expiry time; Expiry defaults to DateTime.MinValue.
 */
using System;

namespace WebApiTvt {
    public class Upload {
        public DateTime Expiry { get; set; }

        public string FileId { get; set; }

        public Upload() {
        }
    }
}
