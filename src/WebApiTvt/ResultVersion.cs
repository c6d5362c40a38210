/*
 * Groups a version string, a message and a heartbeat interval in minutes.
 */
namespace WebApiTvt {
    public class ResultVersion {
        public string Version { get; set; }

        public string Message { get; set; }
        
        public int HeartBeatInMinutes { get; set; }

        public ResultVersion() {
        }
    }
}
