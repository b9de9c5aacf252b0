using JetBrains.Annotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc;
using System;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Beacon.Contract.Models;
using CYVITIX.Beacon.Contract.Services;
using CYVITIX.Service.Base.Controllers;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;


namespace CYVITIX.Beacon.Contract.Controllers
{
    /// <summary>
    /// Every action needs an authenticated caller unless it carries AllowAnonymous, as three read
    /// actions here do. Each action looks up the beacon backend again on every request, so an
    /// unreachable backend produces the declared 503 response.
    /// </summary>
    [Authorize]
    public class BeaconController : ApiController
    {
        /// <summary>
        /// Queried on every call and may yield null when discovery finds no backend.
        /// </summary>
        private readonly IDiscoverableService<IBeaconService> _discoverableBeaconService;
        /// <summary>
        /// Supplies the caller's tenant code and is the input ConfigureCallContext uses for
        /// cancellation and token forwarding.
        /// </summary>
        private readonly IRequestData _requestData;

        public BeaconController(
            IDiscoverableService<IBeaconService> discoverableBeaconService,
            ILogger<BeaconController> logger,
			IRequestData requestData
        ): base(logger)
        {
            _discoverableBeaconService = discoverableBeaconService;
            _requestData = requestData;
        }

        /// <summary>
        /// The body goes to the backend as received; nothing from the request context is copied
        /// into it.
        /// </summary>
        [HttpPost, ProducesResponseType(typeof(ObjectResponse<BeaconConnectionResponse>), 200), ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503), ProducesResponseType( 401 )]
        public async Task<IActionResult> ConnectAsync([FromBody, NotNull] BeaconConnectionRequest request, CancellationToken cancellationToken = default)
        {
            // GetService with specific type or null
            var service = await _discoverableBeaconService.GetServiceAsync(cancellationToken)
                .ConfigureAwait(false);
            
            // A null service returns before any call context is built, so the backend is never
            // contacted.
            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof(IBeaconService) ),   nameof( ConnectAsync ) );
			}

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

			// do the process with the service
			var response = await service.ConnectAsync( request, callContext )
                .ConfigureAwait( false );

            return FormatResponse( response, nameof( ConnectAsync ) );
        }

        /// <summary>
        /// The tenant code is overwritten before ToSignal is called, so the conversion sees the
        /// context's value rather than the one the client posted. Swapping those two steps would
        /// publish the client's value.
        /// </summary>
        [HttpPost( "signal"), ProducesResponseType(typeof(ObjectResponse<Receipt>), 200), ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503), ProducesResponseType( 401 )]
        public async Task<IActionResult> SignalAsync([FromBody, NotNull] SendSignalWebRequest request, CancellationToken cancellationToken = default)
        {
            // GetService with specific type or null
            var service = await _discoverableBeaconService.GetServiceAsync(cancellationToken)
                .ConfigureAwait(false);
            
            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof(IBeaconService) ),   nameof( SignalAsync ) );
			}

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            // Make sure we're using the user-context from authentication
            request.TenantCode = _requestData.TenantCode;

            // do the process with the service
            var response = await service.PublishAsync( request.ToSignal(), callContext )
                .ConfigureAwait( false );

            return FormatResponse( response, nameof( SignalAsync ) );
        }

        /// <summary>
        /// Anonymous callers can reach this, so the context tenant code may be null. It is then
        /// sent as an empty string rather than null.
        /// </summary>
        [AllowAnonymous, HttpGet( "tenant/user-availability" ), ProducesResponseType( typeof( ListResponse<OnlineUserStatusData> ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> ListTenantUserAvailabilityAsync( CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableBeaconService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( IBeaconService ) ), nameof( ListTenantUserAvailabilityAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            var getRequest = new TenantOnlineUserStatusRequest()
            {
                TenantCode = _requestData.TenantCode ?? string.Empty
            };

            // do the process with the service
            var response = await service.ListTenantOnlineUserStatusAsync( getRequest, callContext )
                .ConfigureAwait( false );

            // List formatting matches the ListResponse shape declared for a 200 result.
            return FormatListResponse( response, nameof( ListTenantUserAvailabilityAsync ) );
        }

        /// <summary>
        /// Anonymous as well. The user id comes only from the route and the tenant code only from
        /// the request context, with an empty string when no tenant is known.
        /// </summary>
        [AllowAnonymous, HttpGet("user/{userId}/availability"), ProducesResponseType(typeof(ObjectResponse<AvailabilityInquireResponse>), 200), ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503), ProducesResponseType(401)]
        public async Task<IActionResult> InquireAvailabilityAsync([FromRoute] string userId, CancellationToken cancellationToken = default)
        {
            // GetService with specific type or null
            var service = await _discoverableBeaconService.GetServiceAsync(cancellationToken)
                .ConfigureAwait(false);

            if (service is null)
            {
                // No service
                return FormatResponse(new ServiceNotAvaliableResponse(nameof(IBeaconService)), nameof(InquireAvailabilityAsync));
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext(_requestData, cancellationToken);

            var request = new AvailabilityInquireRequest()
            {
                TenantCode = _requestData.TenantCode ?? string.Empty,
                UserId = userId
            };

            // do the process with the service
            var response = await service.InquireAvailabilityAsync(request, callContext)
                .ConfigureAwait(false);

            return FormatResponse(response, nameof(InquireAvailabilityAsync));
        }

        /// <summary>
        /// The route user id and the context tenant code replace whatever the body held, so the
        /// backend sees those values whatever the client sent.
        /// </summary>
        [HttpPost( "user/{userId}/availability" ), ProducesResponseType(typeof(ObjectResponse<AvailabilityUpdateResponse>), 200), ProducesResponseType(typeof(ServiceNotAvaliableResponse), 503), ProducesResponseType( 401 )]
        public async Task<IActionResult> UpdateAvailabilityAsync( [FromRoute] string userId, [FromBody][NotNull] AvailabilityUpdateRequest request, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableBeaconService.GetServiceAsync(cancellationToken)
                .ConfigureAwait(false);
            
            if (service is null)
            {
                // No beacon service was available
                return FormatResponse( new ServiceNotAvaliableResponse( nameof(IBeaconService) ),   nameof( UpdateAvailabilityAsync ) );
			}

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

			// Make sure we're using the user-context from authorisation
			request.TenantCode = _requestData.TenantCode ?? string.Empty;
            // A body UserId that differs from the route is replaced without any error.
            request.UserId = userId;

            // do the process with the service
            var response = await service.UpdateAvailabilityAsync( request, callContext )
                .ConfigureAwait( false );

            return FormatResponse( response, nameof( UpdateAvailabilityAsync ) );
        }

        /// <summary>
        /// A missing queueType query parameter binds as null and is sent as an empty string.
        /// </summary>
        [AllowAnonymous, HttpGet( "redisQueueStatus" ), ProducesResponseType( typeof( ObjectResponse<RedisSetResponseData> ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> GetRedisSetStatusAsync( [ FromQuery ] string queueType, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableBeaconService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( IBeaconService ) ), nameof( GetRedisSetStatusAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            var getRequest = new RedisSetStatusRequest()
            {
                QueueType = queueType ?? string.Empty
            };

            // do the process with the service
            var response = await service.GetRedisSetStatusAsync( getRequest, callContext )
                .ConfigureAwait( false );
            
            return FormatResponse( response, nameof( GetRedisSetStatusAsync ) );
        }
    }
}
