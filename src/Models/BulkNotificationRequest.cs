/*
 * Holds a batch of notification entries for one tenant. The tenant code is excluded from JSON but
 * still sent as data member one, and the array defaults to empty.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class BulkNotificationRequest
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;
        [DataMember(Order = 2)] public BulkNotificationData[] Notifications { get; set; } = Array.Empty<BulkNotificationData>();
    }
}
