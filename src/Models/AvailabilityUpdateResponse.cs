/*
 * Result of an availability update: a success flag, plus an error that is written by the data
 * contract but left out of JSON output.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class AvailabilityUpdateResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public bool Successful { get; set; }
    }
}
