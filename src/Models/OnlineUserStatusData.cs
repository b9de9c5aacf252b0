/*
 * Snapshot of a user's presence: device type, last activity, any active call, status id and
 * connection count.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class OnlineUserStatusData
    {
        /// <summary>
        /// Stored availability, which the public Available getter combines with ActiveCallId.
        /// </summary>
        private bool _available;
        [DataMember(Order = 2)] public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 3)] public string DeviceType { get; set; } = string.Empty;
        [DataMember(Order = 4)] public DateTime LastActiveTime { get; set; }
        [DataMember(Order = 5)] public string? ActiveCallId { get; set; }
        [DataMember(Order = 7)] public string UserStatusId { get; set; } = string.Empty;

        /// <summary>
        /// A user with an active call is reported as unavailable regardless of the stored status.
        /// </summary>
        [DataMember(Order = 1)]
        public bool Available
        {
            // E.g. stored true with an empty ActiveCallId reads true, and stored true with an id
            // reads false. Clearing the id brings back true without setting Available again.
            get => string.IsNullOrEmpty(ActiveCallId) && _available;
            set => _available = value;
        }

        [DataMember(Order = 6)] public int ConnectionCount { get; set; }
    }
}
