/*
 * Paged list of notifications, or an error. Data and Pagination override the base list response to
 * attach data member orders, and the error is serialized but kept out of JSON.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class ListNotificationsResponse : GrpcPagedListResponse<NotificationData>
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public override GrpcError? Error { get; set; }
        [DataMember(Order = 2)] public override NotificationData[]? Data { get; set; }
        [DataMember(Order = 3)] public override PaginationData Pagination { get; set; }

        /// <summary>
        /// Stores the array and pagination exactly as passed, without substituting defaults.
        /// </summary>
        public ListNotificationsResponse(NotificationData[] data, PaginationData pagination)
        {
            Data = data;
            Pagination = pagination;
        }

        /// <summary>
        /// In the error case Data is still an empty array and Pagination a new object, so neither
        /// is null.
        /// </summary>
        public ListNotificationsResponse(GrpcError error)
        {
            Error = error;
            Data = Array.Empty<NotificationData>();
            Pagination = new PaginationData();
        }

        protected ListNotificationsResponse()
        {
            Data = Array.Empty<NotificationData>();
            Pagination = new PaginationData();
        }
    }
}
