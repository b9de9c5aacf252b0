/*
 * One entry of a bulk notification: the target user, a type, an optional schedule time and a
 * string-to-string content map. AddContactDetailsToContent fills that map from a contact record.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class BulkNotificationData
    {
        [DataMember(Order = 1)] public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 2)] public NotificationType NotificationType { get; set; }
        [DataMember(Order = 3)] public DateTime? ScheduleDateTime { get; set; }
        [DataMember(Order = 4)] public Dictionary<string, string> Content { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Writes five contact keys into Content, overwriting any values already there, and returns
        /// this instance so calls can be chained. A null Content is replaced with a new map first.
        /// </summary>
        public BulkNotificationData AddContactDetailsToContent(Contact contact)
        {
            if (Content == null)
            {
                Content = new Dictionary<string, string>();
            }
            Content["contactId"] = contact.Id;
            // Trim removes the gap left by a missing part, e.g. an empty first name and last name
            // Smith give Smith.
            Content["contactName"] = $"{contact.FirstName} {contact.LastName}".Trim();
            Content["contactPhotoUrl"]   = contact.PhotoUrl;
            Content["contactPhone"]      = contact.Phone;
            Content["contactMobilePhone"] = contact.MobilePhone;
            return this;
        }
    }
}
