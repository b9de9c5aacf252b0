/*
 * Exposes per-user notification endpoints over HTTP and forwards each request to a notifications
 * backend found through service discovery. Every action runs the same steps in order. It resolves
 * the INotificationsService and returns a ServiceNotAvaliableResponse if none is found. It then
 * builds a call context from the injected request data and the cancellation token, fills
 * identifying fields from the route or the authenticated caller, awaits the backend, and wraps the
 * result with a base-controller formatter. The two injected dependencies are read-only and shared
 * by all actions, and nothing else is kept between calls.
 */
using JetBrains.Annotations;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc;
using System.Threading;
using System.Threading.Tasks;
using CYVITIX.Beacon.Contract.Models;
using CYVITIX.Beacon.Contract.Services;
using CYVITIX.Service.Base.Controllers;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Base.Models.Request;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using CYVITIX.Service.Base.Services.Discovery;

namespace CYVITIX.Beacon.Contract.Controllers
{
    /// <summary>
    /// Every relative route below inherits this prefix, so actions can bind userId from the path;
    /// the class-level Authorize applies to all actions, and none of them opts out with
    /// AllowAnonymous.
    /// </summary>
    [ApiExplorerSettings( GroupName = "Notifications" )]
    [Route( "api/v{version:apiVersion}/user/{userId}/notifications" )]
    [Authorize]
    public class UserNotificationsController : ApiController
    {
        /// <summary>
        /// Resolved again inside every action, so each request asks discovery afresh and must
        /// handle a null result.
        /// </summary>
        private readonly IDiscoverableService<INotificationsService> _discoverableNotificationsService;
        /// <summary>
        /// Holds the authenticated caller's data: its TenantCode overwrites the tenant on create
        /// requests, and it feeds ConfigureCallContext in every action.
        /// </summary>
        private readonly IRequestData _requestData;

		public UserNotificationsController(
            IDiscoverableService<INotificationsService> discoverableNotificationsService,
            ILogger< BeaconController > logger,
            IRequestData requestData
		) 
            : base( logger )
		{
            _discoverableNotificationsService = discoverableNotificationsService;
            _requestData = requestData;
		}

        /// <summary>
        /// The leading slash makes this route absolute, so it bypasses the class prefix: POST
        /// /api/v1/notifications reaches this action, and no userId is bound from the path.
        /// </summary>
        [HttpPost( "/api/v{version:apiVersion}/notifications" ), ProducesResponseType( typeof( CreateNotificationResponse ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> CreateNotificationsAsync( [ FromBody, NotNull] BulkNotificationRequest request, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableNotificationsService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            // Checked before any call context is built or the request is touched, so an
            // unreachable backend yields the response documented for 503.
            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( INotificationsService ) ), nameof( CreateNotificationsAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            // Ensure it's tenant specific
            request.TenantCode = _requestData.TenantCode;

            // do the process with the service
            var response = await service.CreateNotificationsAsync( request, callContext )
                .ConfigureAwait( false );

            return FormatResponse( response, nameof( CreateNotificationsAsync ) );
        }

        /// <summary>
        /// GET on the class route; onlyNew stays null when the query string omits it, and the
        /// paging fields bind from query parameters into GrpcPagedRequest.
        /// </summary>
        [HttpGet, ProducesResponseType( typeof( PagedListResponse<NotificationData> ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> ListNotificationsAsync( [ FromRoute ] string userId, [ FromQuery ] bool? onlyNew, [ FromQuery ] GrpcPagedRequest request, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableNotificationsService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( INotificationsService ) ), nameof( ListNotificationsAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            // Paging, the route userId and the onlyNew filter are merged into one backend request;
            // no tenant code is set on it here.
            var listRequest = new ListNotificationsRequest( request, userId, onlyNew );
            // do the process with the service
            var response = await service.ListNotificationsAsync( listRequest, callContext )
                .ConfigureAwait( false );

            // The paged formatter matches the PagedListResponse declared for status 200, unlike
            // the plain formatter used by single-object actions.
            return FormatPagedListResponse( response, nameof( ListNotificationsAsync ) );
        }

        /// <summary>
        /// POST on the class route creates a single notification for the user in the path, while
        /// the absolute-route action above takes a bulk body.
        /// </summary>
        [HttpPost, ProducesResponseType( typeof( CreateNotificationResponse ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> CreateNotificationAsync( [ FromRoute, NotNull] string userId, [ FromBody, NotNull] CreateNotificationRequest request, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableNotificationsService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( INotificationsService ) ), nameof( CreateNotificationAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            // Ensure it's tenant specific
            request.TenantCode = _requestData.TenantCode;
            // Together with the tenant overwrite above, the route value replaces whatever UserId
            // the body carried before the backend sees it.
            request.UserId = userId;

            // do the process with the service
            var response = await service.CreateNotificationAsync( request, callContext )
                .ConfigureAwait( false );

            return FormatResponse( response, nameof( CreateNotificationAsync ) );
        }

        [HttpPut, ProducesResponseType( typeof( ListResponse<NotificationData> ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> UpdateNotificationsAsync( [FromRoute] string userId, [FromBody, NotNull] UpdateNotificationsRequest request, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableNotificationsService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( INotificationsService ) ), nameof( UpdateNotificationsAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            // Only the user id is overwritten from the route; every other field reaches the
            // backend exactly as bound from the body.
            request.UserId = userId;

            // do the process with the service
            var response = await service.UpdateNotificationsAsync( request, callContext )
                .ConfigureAwait( false );

            return FormatListResponse( response, nameof( UpdateNotificationsAsync ) );
        }

        /// <summary>
        /// For example, DELETE .../user/42/notifications/7 binds userId "42" and notificationId
        /// "7".
        /// </summary>
        [HttpDelete( "{notificationId}" ), ProducesResponseType( typeof( DeleteNotificationResponse ), 200 ), ProducesResponseType( typeof( ServiceNotAvaliableResponse ), 503 ), ProducesResponseType( 401 )]
        public async Task<IActionResult> DeleteNotificationAsync( [FromRoute] string userId, [FromRoute] string notificationId, CancellationToken cancellationToken = default )
        {
            // GetService with specific type or null
            var service = await _discoverableNotificationsService.GetServiceAsync( cancellationToken )
                .ConfigureAwait( false );

            if (service is null)
            {
                // No service
                return FormatResponse( new ServiceNotAvaliableResponse( nameof( INotificationsService ) ), nameof( DeleteNotificationAsync ) );
            }

            // Configure call context - using it for cancellation and auth-token passing - both for backend & DB
            var callContext = ConfigureCallContext( _requestData, cancellationToken );

            // Built only from route values, since this action binds no body; no tenant code is set
            // on it.
            var request = new DeleteNotificationRequest()
            {
                UserId = userId,
                NotificationId = notificationId
            };

            // do the process with the service
            var response = await service.DeleteNotificationAsync( request, callContext )
                .ConfigureAwait( false );

            return FormatResponse( response, nameof( DeleteNotificationAsync ) );
        }
    }
}
