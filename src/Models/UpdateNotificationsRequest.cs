/*
 * Lists the notification ids to update for one user. The user id is not read from JSON, and the id
 * array defaults to empty.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class UpdateNotificationsRequest
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 2)] public string[] NotificationIds { get; set; } = Array.Empty<string>();
    }
}
