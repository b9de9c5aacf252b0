/*
 * Counts of entries in the AI, schedule and transcript queues; all three start at zero.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class QueueSizeDetails
    {
        [DataMember(Order = 1)] public int AIQueueSize { get; set; }
        [DataMember(Order = 2)] public int ScheduleQueueSize { get; set; }
        [DataMember(Order = 3)] public int TranscriptQueueSize { get; set; }
    }
}
