/*
 * Exception carrying a Ticket string and the wrapped exception's message.
 */
using System;

namespace TvtLauncher {
  public class TicketException : Exception {
    public string Ticket { get; }

    public TicketException(string ticket, Exception e) : base(e.Message) {
      this.Ticket = ticket;
    }
  }
}
