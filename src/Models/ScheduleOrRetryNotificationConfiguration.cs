/*
 * Settings holding one retry threshold in minutes, which defaults to 30.
 */
namespace CYVITIX.Beacon.Contract.Models
{
    public class ScheduleOrRetryNotificationConfiguration
    {
        public int CallAISummaryRetryThresholdInMinute { get; set; } = 30;
    }
}
