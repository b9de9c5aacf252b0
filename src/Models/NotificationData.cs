/*
 * One notification as returned to clients: owner, type, content map, time seen, new flag and
 * creation and modification dates.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class NotificationData
    {
        /// <summary>
        /// Each new instance gets a random GUID in its default text form as its Id until another
        /// value is assigned.
        /// </summary>
        [DataMember(Order = 1)] public string Id { get; set; } = $"{Guid.NewGuid()}";
        [DataMember(Order = 2)] public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 3)] public NotificationType NotificationType { get; set; }
        [DataMember(Order = 4)] public Dictionary<string, string> Content { get; set; } = new Dictionary<string, string>();
        [DataMember(Order = 5)] public DateTime? Seen { get; set; }
        [DataMember(Order = 6)] public bool IsNew { get; set; }
        [DataMember(Order = 7)] public DateTime CreatedDate { get; set; }
        [DataMember(Order = 8)] public DateTime? LastModifiedDate { get; set; }
    }
}
