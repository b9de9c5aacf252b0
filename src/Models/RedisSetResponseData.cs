/*
 * Queue status reply holding optional size counts plus the AI and schedule queue messages. The
 * message arrays default to empty rather than null, and Error is kept out of JSON but serialized
 * as data member one.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class RedisSetResponseData : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public QueueSizeDetails? QueueSizeDetails { get; set; }
        [DataMember(Order = 3)] public AIQueueMessage[] AIQueueMessages { get; set; } = Array.Empty<AIQueueMessage>();
        [DataMember(Order = 4)] public ScheduleQueueMessage[] ScheduleQueueMessages { get; set; } = Array.Empty<ScheduleQueueMessage>();
    }
}
