/*
 * Returns either an error or a connection URL paired with its access token. The error is
 * serialized by the data contract but skipped in JSON, so JSON clients see only the URL and token.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class BeaconConnectionResponse : GrpcResponse
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public string ConnectionUrl { get; set; } = string.Empty;
        [DataMember(Order = 3)] public string AccessToken { get; set; } = string.Empty;

        public BeaconConnectionResponse(GrpcError error) { Error = error; }

        public BeaconConnectionResponse(string connectionUrl, string accessToken)
        {
            ConnectionUrl = connectionUrl;
            AccessToken = accessToken;
        }

        /// <summary>
        /// Leaves both strings empty and Error null.
        /// </summary>
        protected BeaconConnectionResponse() { }
    }
}
