// Stand-in for the outside library CYVITIX.Service.Base: the API controller base, the caller's
// request data and the discovery of services by name.
using System.Collections.Concurrent;
using Asp.Versioning;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Base.Models.Responses;
using CYVITIX.Service.Base.Services.Context;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Client;

namespace CYVITIX.Service.Base.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    public abstract class ApiController : ControllerBase
    {
        private readonly ILogger _logger;

        protected ApiController(ILogger logger) { _logger = logger; }

        /// <summary>
        /// Forwards the request's cancellation and the caller's bearer token to the gRPC service.
        /// </summary>
        [NonAction]
        protected CallContext ConfigureCallContext(IRequestData requestData, CancellationToken cancellationToken)
        {
            var headers = new Metadata();
            if (!string.IsNullOrEmpty(requestData.Token))
                headers.Add("authorization", $"Bearer {requestData.Token}");
            return new CallContext(new CallOptions(headers, cancellationToken: cancellationToken));
        }

        [NonAction]
        protected IActionResult FormatResponse<T>(T response, string operationName) where T : GrpcResponse
            => response.Error is { } error ? FormatError(error, operationName) : Ok(new ObjectResponse<T>(response));

        [NonAction]
        protected IActionResult FormatListResponse<T>(GrpcListResponse<T> response, string operationName)
            => response.Error is { } error ? FormatError(error, operationName) : Ok(new ListResponse<T>(response.Data ?? []));

        [NonAction]
        protected IActionResult FormatPagedListResponse<T>(GrpcPagedListResponse<T> response, string operationName)
            => response.Error is { } error
                ? FormatError(error, operationName)
                : Ok(new PagedListResponse<T>(response.Data ?? [], response.Pagination));

        private ObjectResult FormatError(GrpcError error, string operationName)
        {
            _logger.LogWarning("{Operation} failed with {Code}: {Message}", operationName, error.Code, error.Message);
            return StatusCode(error.Code, error);
        }
    }
}

namespace CYVITIX.Service.Base.Services.Context
{
    public interface IRequestData
    {
        string? TenantCode { get; }
        string? Token { get; }
    }

    /// <summary>
    /// Reads the tenant from the caller's claim "tenant" and the bearer token from the request.
    /// </summary>
    public class HttpRequestData : IRequestData
    {
        private readonly IHttpContextAccessor _accessor;

        public HttpRequestData(IHttpContextAccessor accessor) { _accessor = accessor; }

        public string? TenantCode => _accessor.HttpContext?.User.FindFirst("tenant")?.Value;

        public string? Token
        {
            get
            {
                string? header = _accessor.HttpContext?.Request.Headers.Authorization;
                return header is not null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
            }
        }
    }
}

namespace CYVITIX.Service.Base.Services.Discovery
{
    public interface IDiscoverableService<T> where T : class
    {
        string ServiceName { get; }

        Task<T> GetServiceAsync(CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Told when a discovered service changes; nothing in this stand-in sends such updates.
    /// </summary>
    public interface IServiceUpdateListener
    {
    }

    /// <summary>
    /// Finds a service's address in configuration (Services:&lt;name&gt;) and hands back a code-first
    /// gRPC client for it, or null when the service is not configured.
    /// </summary>
    public abstract class DiscoverableService<T> : IDiscoverableService<T> where T : class
    {
        private readonly IConfiguration _configuration;
        private readonly ConcurrentDictionary<string, T> _clients = new();

        protected DiscoverableService(IServiceProvider services, IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public abstract string ServiceName { get; }

        public virtual Task<T> GetServiceAsync(CancellationToken cancellationToken = default)
            => GetServiceAsync(ServiceName, cancellationToken);

        protected Task<T> GetServiceAsync(string serviceName, CancellationToken cancellationToken)
        {
            var url = _configuration[$"Services:{serviceName}"];
            if (string.IsNullOrEmpty(url))
                return Task.FromResult<T>(null!);
            return Task.FromResult(_clients.GetOrAdd(url, address => GrpcChannel.ForAddress(address).CreateGrpcService<T>()));
        }
    }
}

namespace CYVITIX.Service.Base.Models.Discovery
{
    public interface IServiceContract
    {
        string ServiceName { get; }
    }
}

namespace CYVITIX.Service.Base.Extensions
{
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Makes the caller's request data (tenant, bearer token) available to the controllers.
        /// </summary>
        public static IServiceCollection AddRequestData(this IServiceCollection services)
            => services.AddHttpContextAccessor().AddScoped<IRequestData, HttpRequestData>();
    }
}
