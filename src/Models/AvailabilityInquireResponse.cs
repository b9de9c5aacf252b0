/*
 * Answers an availability query with either an error alone or a copy of a user's online status.
 * Error is serialized as data member one but hidden from JSON, so JSON clients see only the status
 * fields.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class AvailabilityInquireResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public bool? Available { get; set; }
        [DataMember(Order = 3)] public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 4)] public string DeviceType { get; set; } = string.Empty;
        [DataMember(Order = 5)] public DateTime LastActiveTime { get; set; }
        [DataMember(Order = 6)] public string? ActiveCallId { get; set; }

        public AvailabilityInquireResponse(GrpcError error) { Error = error; }

        public AvailabilityInquireResponse(OnlineUserStatusData onlineUserStatus)
        {
            // Reads the computed Available getter, so a user with a non-empty ActiveCallId is
            // copied as unavailable.
            Available = onlineUserStatus.Available;
            UserId = onlineUserStatus.UserId;
            DeviceType = onlineUserStatus.DeviceType;
            LastActiveTime = onlineUserStatus.LastActiveTime;
            ActiveCallId = onlineUserStatus.ActiveCallId;
        }

        /// <summary>
        /// Leaves Available null, the strings empty and the time at its default. Because it is
        /// protected, outside code must use one of the two public constructors.
        /// </summary>
        protected AvailabilityInquireResponse() { }
    }
}
