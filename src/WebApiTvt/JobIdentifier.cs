/*
 * Wraps a job id on its own, with nothing else attached.
 */
namespace WebApiTvt {
    public class JobIdentifier {
        public string JobId { get; set; }

        public JobIdentifier() {
        }
    }
}
