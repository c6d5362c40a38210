/*
 * Holds a single boolean Update flag, which stays false until it is set.
 */
namespace WebApiTvt {
    public class ResultUpdate {
        public bool Update { get; set; }

        public ResultUpdate() {
        }
    }
}
