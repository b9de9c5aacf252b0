/*
 * Paged query for one user's notifications, which can be limited to new ones.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models.Request;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class ListNotificationsRequest
    {
        [DataMember(Order = 1)] public GrpcPagedRequest PaginationData { get; set; }
        [DataMember(Order = 2)] public string UserId { get; set; }
        [DataMember(Order = 3)] public bool OnlyNew { get; set; }

        public ListNotificationsRequest(GrpcPagedRequest paginationData, string userId, bool? onlyNew)
        {
            PaginationData = paginationData;
            UserId         = userId;
            // A null onlyNew becomes false, so leaving out the filter does not restrict the list
            // to new notifications.
            OnlyNew        = onlyNew.GetValueOrDefault();
        }

        /// <summary>
        /// Gives non-null defaults: a fresh paging request and an empty user id.
        /// </summary>
        protected ListNotificationsRequest()
        {
            PaginationData = new GrpcPagedRequest();
            UserId         = string.Empty;
        }
    }
}
