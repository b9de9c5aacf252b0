/*
 * Names the queue to report on as a free-form string, which is empty by default.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class RedisSetStatusRequest
    {
        [DataMember(Order = 1)] public string QueueType { get; set; } = string.Empty;
    }
}
