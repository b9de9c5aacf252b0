/*
 * Returns the updated notifications, or an error that is serialized but excluded from JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class UpdateNotificationsResponse : GrpcListResponse<NotificationData>
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public override NotificationData[]? Data { get; set; }

        public UpdateNotificationsResponse(NotificationData[] data) { Data = data; }

        /// <summary>
        /// The error constructor and the protected one both set Data to an empty array. Data can
        /// therefore be null only if null is passed to the data constructor.
        /// </summary>
        public UpdateNotificationsResponse(GrpcError error)
        {
            Error = error;
            Data = Array.Empty<NotificationData>();
        }

        protected UpdateNotificationsResponse() { Data = Array.Empty<NotificationData>(); }
    }
}
