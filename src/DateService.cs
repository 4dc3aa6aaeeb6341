/*
 * Floors a DateTime to the whole minute, e.g. 10:15:42.7 becomes 10:15:00, and marks the result
 * Unspecified.
 */
using mellevan.web.shared.services.interfaces;

namespace mellevan.web.shared.services;

public class DateService : IDateService
{
    public async Task<DateTime> TruncateSecondsAsync(DateTime dateTime)
    {
        return new DateTime(((long)Math.Floor(dateTime.Ticks / (double)TimeSpan.TicksPerSecond / 60) * 60) * TimeSpan.TicksPerSecond, DateTimeKind.Unspecified);
    }
}
