/*
 * General success-or-error acknowledgement. The bool constructor reports an outcome, the error
 * constructor leaves Successful false, and the error is left out of JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class Receipt : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public bool Successful { get; set; }

        public Receipt(bool successful) { Successful = successful; }
        public Receipt(GrpcError error) { Error = error; }

        protected Receipt() { }
    }
}
