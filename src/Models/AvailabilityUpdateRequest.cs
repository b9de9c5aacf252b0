using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    /// <summary>
    /// TenantCode and UserId are hidden from JSON, so they must be filled in on the server rather
    /// than taken from a web request body.
    /// </summary>
    [DataContract]
    public class AvailabilityUpdateRequest
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;
        [JsonIgnore]
        [DataMember(Order = 2)]
        public string UserId { get; set; } = string.Empty;
        /// <summary>
        /// Stored as is; OnlineUserStatusData clears it on read whenever ActiveCallId is non-empty.
        /// </summary>
        [DataMember(Order = 3)] public bool Available { get; set; }
        [DataMember(Order = 4)] public string DeviceType { get; set; } = string.Empty;
        [DataMember(Order = 5)] public DateTime LastActiveTime { get; set; }

        /// <summary>
        /// Pass an empty string when there is no active call; null is also treated as no call when
        /// availability is read.
        /// </summary>
        [DataMember(Order = 6)]
        public string? ActiveCallId { get; set; }

        [DataMember(Order = 7)]
        public string UserStatusId { get; set; } = string.Empty;
    }
}
