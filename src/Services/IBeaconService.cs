/*
 * Declares the code-first gRPC contract for the beacon backend, using the ServiceContract and
 * OperationContract attributes that protobuf-net.Grpc reads. Each operation takes one request
 * message plus an optional CallContext and returns its response asynchronously. The beacon
 * controller obtains an implementation through discovery and passes in a context built for each
 * HTTP request.
 */
using ProtoBuf.Grpc;
using System.ServiceModel;
using System.Threading.Tasks;
using CYVITIX.Beacon.Contract.Models;

namespace CYVITIX.Beacon.Contract.Services
{
    [ServiceContract]
    public interface IBeaconService
    {
        [OperationContract]
        Task<BeaconConnectionResponse> ConnectAsync( BeaconConnectionRequest request, CallContext context = default );

        [OperationContract]
        Task<AvailabilityUpdateResponse> UpdateAvailabilityAsync( AvailabilityUpdateRequest request, CallContext context = default );

        [OperationContract]
        Task<AvailabilityInquireResponse> InquireAvailabilityAsync( AvailabilityInquireRequest request, CallContext context = default );
        
        [OperationContract]
        Task<TenantOnlineUserStatusResponse> ListTenantOnlineUserStatusAsync( TenantOnlineUserStatusRequest request, CallContext context = default );

        [OperationContract]
        Task<Receipt> PublishAsync( Signal signal, CallContext context = default );

        [OperationContract]
        Task<RedisSetResponseData> GetRedisSetStatusAsync( RedisSetStatusRequest request, CallContext context = default );
    }
}
