/*
 * Carries a single error message; no other detail is held.
 */
namespace WebApiTvt {
    public class JobError {
        public string Message { get; set; }

        public JobError() {
        }
    }
}
