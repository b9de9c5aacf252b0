/*
 * List of users' online statuses, or an error that is hidden from JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class TenantOnlineUserStatusResponse : GrpcListResponse<OnlineUserStatusData>
    {
        [JsonIgnore] 
        [DataMember(Order = 1)] 
        public override GrpcError? Error { get; set; }
        /// <summary>
        /// Data starts as an empty array, so the error constructor leaves a non-null empty list.
        /// The data constructor stores the array exactly as passed.
        /// </summary>
        [DataMember(Order = 2)] public override OnlineUserStatusData[] Data { get; set; } = Array.Empty<OnlineUserStatusData>();
        public TenantOnlineUserStatusResponse(GrpcError error) { Error = error; }
        public TenantOnlineUserStatusResponse(OnlineUserStatusData[] data) { Data = data; }
        protected TenantOnlineUserStatusResponse() { }
    }
}
