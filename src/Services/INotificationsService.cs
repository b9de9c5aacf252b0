/*
 * Defines the code-first gRPC contract for notifications: single and bulk creation, paged listing,
 * batch update and deletion. Every operation takes one request message plus a CallContext that
 * defaults to none. Both create variants return the same CreateNotificationResponse type.
 */
using ProtoBuf.Grpc;
using System.ServiceModel;
using System.Threading.Tasks;
using CYVITIX.Beacon.Contract.Models;

namespace CYVITIX.Beacon.Contract.Services
{
    [ServiceContract]
    public interface INotificationsService
    {
        [OperationContract]
        Task<CreateNotificationResponse> CreateNotificationAsync( CreateNotificationRequest request, CallContext context = default );

        [OperationContract]
        Task<CreateNotificationResponse> CreateNotificationsAsync( BulkNotificationRequest request, CallContext context = default );

        [OperationContract]
        Task<ListNotificationsResponse> ListNotificationsAsync( ListNotificationsRequest request, CallContext context = default );

        [OperationContract]
        Task<UpdateNotificationsResponse> UpdateNotificationsAsync( UpdateNotificationsRequest request, CallContext context = default );

        [OperationContract]
        Task<DeleteNotificationResponse> DeleteNotificationAsync( DeleteNotificationRequest request, CallContext context = default );
    }
}
