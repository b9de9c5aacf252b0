using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models
{
    /// <summary>
    /// Message is protected and holds JSON, so callers read it only through GetMessage.
    /// </summary>
    [DataContract]
    public class Signal
    {
        /// <summary>
        /// Internal, so outside assemblies build signals through the BuildSignal factories.
        /// </summary>
        internal Signal(string operationName, string tenantCode, string userId, NotificationType notificationType, string message)
        {
            OperationName    = operationName;
            TenantCode       = tenantCode;
            UserId           = userId;
            NotificationType = notificationType;
            Message          = message;
        }

        protected Signal() { }

        [DataMember(Order = 1)]
        public string OperationName { get; protected set; }

        [DataMember(Order = 2)]
        public string? TenantCode { get; protected set; }

        [DataMember(Order = 3)]
        public string? UserId { get; protected set; }

        [DataMember(Order = 4)]
        public NotificationType NotificationType { get; protected set; }

        /// <summary>
        /// A protected member that is still sent over gRPC as field 5.
        /// </summary>
        [DataMember(Order = 5)]
        protected string Message { get; set; }

        /// <summary>
        /// Shared by the Build and GetMessage paths so the camelCase names round-trip; a change
        /// here breaks signals already in flight.
        /// </summary>
        private static readonly JsonSerializerOptions SerializerOptions = new JsonSerializerOptions()
        {
            WriteIndented               = false,
            PropertyNameCaseInsensitive = false,
            PropertyNamingPolicy        = JsonNamingPolicy.CamelCase,
            DictionaryKeyPolicy         = JsonNamingPolicy.CamelCase,
            ReferenceHandler            = ReferenceHandler.IgnoreCycles
        };

        /// <summary>
        /// Builds a signal using the provided operation name and message.
        /// </summary>
        /// <typeparam name="T">The type of the message.</typeparam>
        /// <param name="operationName">The name of the operation.</param>
        /// <param name="message">The message to send.</param>
        /// <returns>A new <see cref="Signal"/> instance.</returns>
        public static Signal BuildSignal<T>(string operationName, T message)
        {
            // TenantCode and UserId stay null, and NotificationType keeps its default value.
            return new Signal()
            {
                OperationName = operationName, Message = JsonSerializer.Serialize(message, SerializerOptions)
            };
        }

        /// <summary>
        /// Builds a signal using the provided operation name, tenant code, and message.
        /// </summary>
        /// <typeparam name="T">The type of the message.</typeparam>
        /// <param name="operationName">The name of the operation.</param>
        /// <param name="tenantCode">The tenant code.</param>
        /// <param name="message">The message to send.</param>
        /// <returns>A new <see cref="Signal"/> instance.</returns>
        public static Signal BuildSignal<T>(string operationName, string tenantCode, T message)
        {
            return new Signal()
            {
                OperationName = operationName, TenantCode = tenantCode, Message = JsonSerializer.Serialize(message, SerializerOptions)
            };
        }

        /// <summary>
        /// Builds a signal using the provided operation name, tenant code, user ID, and message.
        /// </summary>
        /// <typeparam name="T">The type of the message.</typeparam>
        /// <param name="operationName">The name of the operation.</param>
        /// <param name="tenantCode">The tenant code.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="message">The message to send.</param>
        /// <returns>A new <see cref="Signal"/> instance.</returns>
        public static Signal BuildSignal<T>(string operationName, string tenantCode, string userId, T message)
        {
            return new Signal()
            {
                OperationName = operationName,
                TenantCode    = tenantCode,
                UserId        = userId,
                Message       = JsonSerializer.Serialize(message, SerializerOptions)
            };
        }

        /// <summary>
        /// Builds a signal using the provided operation name, tenant code, user ID, message, and notification type.
        /// </summary>
        /// <typeparam name="T">The type of the message.</typeparam>
        /// <param name="operationName">The name of the operation.</param>
        /// <param name="tenantCode">The tenant code.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="message">The message to send.</param>
        /// <param name="notificationType">The notification type.</param>
        /// <returns>A new <see cref="Signal"/> instance.</returns>
        public static Signal BuildSignal<T>(string operationName, string tenantCode, string userId, T message, NotificationType notificationType)
        {
            return new Signal()
            {
                OperationName = operationName,
                TenantCode = tenantCode,
                UserId = userId,
                NotificationType = notificationType,
                Message = JsonSerializer.Serialize(message, SerializerOptions)
            };
        }

        /// <summary>
        /// For example, T of type A.B with name "Sent" gives "A.B.Sent", keeping operation names
        /// unique per type.
        /// </summary>
        public static string BuildUniqueOperationName<T>(string name) where T : class
        {
            return $"{typeof(T).FullName}.{name}";
        }

        public T? GetMessage<T>()
        {
            // An empty or null message returns default instead of throwing.
            if (string.IsNullOrEmpty(Message))
            {
                return default;
            }

            // Throws JsonException when the text does not match T.
            return JsonSerializer.Deserialize<T>(Message, SerializerOptions);
        }

        /// <summary>
        /// Static and protected, so only derived types can read the raw JSON text.
        /// </summary>
        protected static string? GetMessageText(Signal signal)
        {
            return signal.Message;
        }
    }
}
