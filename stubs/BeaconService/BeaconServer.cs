// Stand-in for the Beacon server, a server that pushes signals to devices. It keeps connections,
// availability, queues and notifications in memory and pushes nothing: delivered signals are logged.
using System.Security.Cryptography;
using CYVITIX.Beacon.Contract.Models;
using CYVITIX.Beacon.Contract.Services;
using CYVITIX.Service.Base.Models;
using CYVITIX.Service.Datastore.Postgres.Enums;
using Microsoft.IdentityModel.JsonWebTokens;
using ProtoBuf.Grpc;

namespace BeaconService;

public class BeaconServer : IBeaconService, INotificationsService
{
    private readonly object _gate = new();
    private readonly Dictionary<(string Tenant, string User), OnlineUserStatusData> _statuses = new();
    private readonly List<NotificationData> _notifications = new();
    private readonly List<(DateTime Due, ScheduleQueueMessage Message)> _scheduleQueue = new();
    private readonly string _connectionUrl;
    private readonly ILogger<BeaconServer> _logger;

    public BeaconServer(IConfiguration configuration, ILogger<BeaconServer> logger)
    {
        _connectionUrl = configuration["Beacon:ConnectionUrl"] ?? "ws://127.0.0.1:5054/connect";
        _logger = logger;
    }

    public Task<BeaconConnectionResponse> ConnectAsync(BeaconConnectionRequest request, CallContext context = default)
    {
        // The gateway forwards the caller's token, which it has already validated.
        var header = context.RequestHeaders?.GetValue("authorization");
        var token = header?.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) == true ? new JsonWebToken(header[7..]) : null;
        string? tenant = null;
        if (token is null || !token.TryGetPayloadValue("tenant", out tenant) || string.IsNullOrEmpty(token.Subject))
            return Task.FromResult(new BeaconConnectionResponse(new GrpcError(401, "The caller has no tenant or user")));

        lock (_gate)
        {
            var status = GetOrAddStatus(tenant, token.Subject);
            status.Available = request.Available;
            status.ConnectionCount++;
            status.LastActiveTime = DateTime.UtcNow;
        }
        var url = $"{_connectionUrl}/{Uri.EscapeDataString(tenant)}/{Uri.EscapeDataString(token.Subject)}";
        return Task.FromResult(new BeaconConnectionResponse(url, Convert.ToBase64String(RandomNumberGenerator.GetBytes(32))));
    }

    public Task<AvailabilityUpdateResponse> UpdateAvailabilityAsync(AvailabilityUpdateRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            var status = GetOrAddStatus(request.TenantCode, request.UserId);
            status.Available = request.Available;
            status.DeviceType = request.DeviceType;
            status.LastActiveTime = request.LastActiveTime;
            status.ActiveCallId = request.ActiveCallId;
            status.UserStatusId = request.UserStatusId;
        }
        return Task.FromResult(new AvailabilityUpdateResponse { Successful = true });
    }

    public Task<AvailabilityInquireResponse> InquireAvailabilityAsync(AvailabilityInquireRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            return Task.FromResult(_statuses.TryGetValue((request.TenantCode, request.UserId), out var status)
                ? new AvailabilityInquireResponse(status)
                : new AvailabilityInquireResponse(new GrpcError(404, $"User {request.UserId} is unknown")));
        }
    }

    public Task<TenantOnlineUserStatusResponse> ListTenantOnlineUserStatusAsync(TenantOnlineUserStatusRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            var statuses = _statuses.Where(entry => entry.Key.Tenant == request.TenantCode).Select(entry => entry.Value);
            return Task.FromResult(new TenantOnlineUserStatusResponse(statuses.ToArray()));
        }
    }

    public Task<Receipt> PublishAsync(Signal signal, CallContext context = default)
    {
        if (string.IsNullOrEmpty(signal.OperationName))
            return Task.FromResult(new Receipt(new GrpcError(400, "A signal needs an operation name")));

        bool delivered;
        lock (_gate)
        {
            delivered = _statuses.Any(entry => entry.Key.Tenant == (signal.TenantCode ?? string.Empty)
                && (string.IsNullOrEmpty(signal.UserId) || entry.Key.User == signal.UserId)
                && entry.Value.ConnectionCount > 0);
        }
        if (delivered)
            _logger.LogInformation("Signal {Operation} delivered to tenant {Tenant}, user {User}", signal.OperationName, signal.TenantCode, signal.UserId);
        return Task.FromResult(new Receipt(delivered));
    }

    public Task<RedisSetResponseData> GetRedisSetStatusAsync(RedisSetStatusRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            PromoteDueNotifications();
            // Nothing in this stand-in fills the AI or transcript queues, so their sizes stay 0.
            var response = new RedisSetResponseData { QueueSizeDetails = new QueueSizeDetails { ScheduleQueueSize = _scheduleQueue.Count } };
            if (string.Equals(request.QueueType, "Schedule", StringComparison.OrdinalIgnoreCase))
                response.ScheduleQueueMessages = _scheduleQueue.Select(entry => entry.Message).ToArray();
            else if (request.QueueType != string.Empty && !string.Equals(request.QueueType, "AI", StringComparison.OrdinalIgnoreCase))
                response = new RedisSetResponseData { Error = new GrpcError(400, $"Unknown queue type {request.QueueType}") };
            return Task.FromResult(response);
        }
    }

    public Task<CreateNotificationResponse> CreateNotificationAsync(CreateNotificationRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            AddNotification(request.TenantCode, request.UserId, request.NotificationType, request.ScheduleDateTime, request.Content);
        }
        return Task.FromResult(new CreateNotificationResponse(true));
    }

    public Task<CreateNotificationResponse> CreateNotificationsAsync(BulkNotificationRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            foreach (var item in request.Notifications)
                AddNotification(request.TenantCode, item.UserId, item.NotificationType, item.ScheduleDateTime, item.Content);
        }
        return Task.FromResult(new CreateNotificationResponse(true));
    }

    public Task<ListNotificationsResponse> ListNotificationsAsync(ListNotificationsRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            PromoteDueNotifications();
            var matching = _notifications.Where(n => n.UserId == request.UserId && (!request.OnlyNew || n.IsNew))
                .OrderByDescending(n => n.CreatedDate).ToArray();
            var page = Math.Max(1, request.PaginationData.Page);
            var pageSize = Math.Max(1, request.PaginationData.PageSize);
            var pagination = new PaginationData
            {
                Page = page,
                PageSize = pageSize,
                TotalCount = matching.Length,
                TotalPages = (matching.Length + pageSize - 1) / pageSize
            };
            return Task.FromResult(new ListNotificationsResponse(matching.Skip((page - 1) * pageSize).Take(pageSize).ToArray(), pagination));
        }
    }

    public Task<UpdateNotificationsResponse> UpdateNotificationsAsync(UpdateNotificationsRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            var now = DateTime.UtcNow;
            var seen = _notifications.Where(n => n.UserId == request.UserId && request.NotificationIds.Contains(n.Id)).ToArray();
            foreach (var notification in seen)
            {
                notification.IsNew = false;
                notification.Seen = now;
                notification.LastModifiedDate = now;
            }
            return Task.FromResult(new UpdateNotificationsResponse(seen));
        }
    }

    public Task<DeleteNotificationResponse> DeleteNotificationAsync(DeleteNotificationRequest request, CallContext context = default)
    {
        lock (_gate)
        {
            var removed = _notifications.RemoveAll(n => n.UserId == request.UserId && n.Id == request.NotificationId);
            return Task.FromResult(removed > 0
                ? new DeleteNotificationResponse()
                : new DeleteNotificationResponse(new GrpcError(404, $"Notification {request.NotificationId} is unknown")));
        }
    }

    private OnlineUserStatusData GetOrAddStatus(string tenant, string user)
    {
        if (!_statuses.TryGetValue((tenant, user), out var status))
            _statuses[(tenant, user)] = status = new OnlineUserStatusData { UserId = user };
        return status;
    }

    /// <summary>
    /// A notification due later waits in the schedule queue; the rest are stored at once.
    /// </summary>
    private void AddNotification(string tenant, string user, NotificationType type, DateTime? due, Dictionary<string, string> content)
    {
        var message = new ScheduleQueueMessage { TenantCode = tenant, UserId = user, NotificationType = type, Content = content };
        if (due > DateTime.UtcNow)
            _scheduleQueue.Add((due.Value, message));
        else
            Store(message);
    }

    private void PromoteDueNotifications()
    {
        var now = DateTime.UtcNow;
        foreach (var entry in _scheduleQueue.Where(entry => entry.Due <= now).ToArray())
        {
            _scheduleQueue.Remove(entry);
            Store(entry.Message);
        }
    }

    private void Store(ScheduleQueueMessage message)
    {
        _notifications.Add(new NotificationData
        {
            UserId = message.UserId,
            NotificationType = message.NotificationType,
            Content = message.Content,
            IsNew = true,
            CreatedDate = DateTime.UtcNow
        });
    }
}
