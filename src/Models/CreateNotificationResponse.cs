/*
 * Result of a create call: a success flag, or an error that is serialized but hidden from JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class CreateNotificationResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public bool Successful { get; set; }

        public CreateNotificationResponse(bool successful) { Successful = successful; }

        /// <summary>
        /// Sets Successful to false explicitly, which is the same value the protected constructor
        /// leaves by default.
        /// </summary>
        public CreateNotificationResponse(GrpcError error)
        {
            Error      = error;
            Successful = false;
        }

        protected CreateNotificationResponse() { }
    }
}
