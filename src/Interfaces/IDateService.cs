/*
 * Contract for cutting a time value down to the minute.
 */
namespace mellevan.web.shared.services.interfaces;

public interface IDateService
{
    Task<DateTime> TruncateSecondsAsync(DateTime dateTime);
}
