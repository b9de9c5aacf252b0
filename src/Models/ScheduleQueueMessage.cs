/*
 * Queued request to notify one user of a tenant, with a notification type and string content.
 * Unlike NotificationData, it carries no id, seen state or dates.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class ScheduleQueueMessage
    {
        [DataMember(Order = 1)] public string TenantCode { get; set; } = string.Empty;
        [DataMember(Order = 2)] public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 3)] public NotificationType NotificationType { get; set; }
        [DataMember(Order = 4)] public Dictionary<string, string> Content { get; set; } = new Dictionary<string, string>();
    }
}
