/*
 * Web-facing form of a signal. TenantCode is excluded from JSON, so a JSON body cannot set it.
 */
using System.Text.Json.Serialization;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models
{
    public class SendSignalWebRequest
    {
        public string OperationName { get; set; }
        [JsonIgnore] public string TenantCode { get; set; }
        public string UserId { get; set; }
        public NotificationType NotificationType { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Passes all five fields to Signal's internal constructor, and the message text goes in as
        /// given without being serialized again.
        /// </summary>
        public Signal ToSignal()
        {
            return new Signal(OperationName, TenantCode, UserId, NotificationType, Message);
        }
    }
}
