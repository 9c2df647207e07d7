/*
 * Exposes the current UTC clock behind an interface, read fresh on each access.
 */
using System;

namespace ZENRIVAN.Tools.Time {
    public interface ITimeService {
        DateTime utcNow { get; }
    }


    public class TimeService : ITimeService {
        public DateTime utcNow => DateTime.UtcNow;
    }
}
