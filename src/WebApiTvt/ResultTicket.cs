/*
 * Holds one ticket string and nothing else, set through its property.
 */
namespace WebApiTvt {
    public class ResultTicket {
        public string Ticket { get; set; }

        public ResultTicket() {
        }
    }
}
