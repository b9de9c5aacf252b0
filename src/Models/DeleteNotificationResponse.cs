/*
 * Delete result with no payload: success is an empty instance from the public constructor, and
 * failure carries a GrpcError that is excluded from JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class DeleteNotificationResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }

        public DeleteNotificationResponse() { }
        public DeleteNotificationResponse(GrpcError error) { Error = error; }
    }
}
