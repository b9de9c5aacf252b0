/*
 * Identifies the notification to delete by its id and owning user. Both are empty strings until
 * set.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class DeleteNotificationRequest
    {
        [DataMember(Order = 1)] public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 2)] public string NotificationId { get; set; } = string.Empty;
    }
}
