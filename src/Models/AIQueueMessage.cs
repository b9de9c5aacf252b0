/*
 * Serializable message that carries a tenant code, a call record id and its transcription, plus a
 * retry count starting at zero. The DataMember orders fix each field's position on the wire.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class AIQueueMessage
    {
        [DataMember(Order = 1)] public string TenantCode { get; set; } = string.Empty;

        [DataMember(Order = 2)] public string CallRecordId { get; set; } = string.Empty;

        [DataMember(Order = 3)] public string Transcription { get; set; } = string.Empty;

        [DataMember(Order = 4)] public int RetryCount { get; set; }
    }
}
