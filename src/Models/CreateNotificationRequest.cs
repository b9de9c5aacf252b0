/*
 * Request to create one notification for a user, with a type, an optional schedule time and string
 * content. Tenant and user ids travel only in the data contract, not in JSON. Two
 * AddContactDetailsToContent overloads copy details of a related record into Content under fixed
 * keys. Both return the same request so calls can be chained.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using CYVITIX.Service.Base.Extensions;
using CYVITIX.Service.Datastore.Postgres.BaseEntities;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class CreateNotificationRequest
    {
        [JsonIgnore]
        [DataMember(Order = 1)]
        public string TenantCode { get; set; } = string.Empty;
        [JsonIgnore]
        [DataMember(Order = 2)]
        public string UserId { get; set; } = string.Empty;
        [DataMember(Order = 3)] public NotificationType NotificationType { get; set; }
        [DataMember(Order = 4)] public DateTime? ScheduleDateTime { get; set; }
        [DataMember(Order = 5)] public Dictionary<string, string> Content { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// A caller holding a value statically typed as Contact gets this overload rather than the
        /// object one, so contactType and contactAccountName are not written but contactPhotoUrl
        /// is.
        /// </summary>
        public CreateNotificationRequest AddContactDetailsToContent(Contact contact)
        {
            if (Content == null)
            {
                Content = new Dictionary<string, string>();
            }
            Content["contactId"] = contact.Id;
            Content["contactName"] = $"{contact.FirstName} {contact.LastName}".Trim();
            Content["contactPhotoUrl"]   = contact.PhotoUrl;
            Content["contactPhone"]      = contact.Phone;
            Content["contactMobilePhone"] = contact.MobilePhone;
            return this;
        }

        /// <summary>
        /// Dispatches on the runtime type of assignee. Content is created before the null check, so
        /// even a null assignee leaves a non-null map.
        /// </summary>
        public CreateNotificationRequest AddContactDetailsToContent(object assignee)
        {
            if (Content == null)
            {
                Content = new Dictionary<string, string>();
            }

            if (assignee == null)
                return this;

            // An assignee of any other type matches no case and leaves Content unchanged.
            switch (assignee)
            {
                case Contact contact:
                    Content["contactId"] = contact.Id;
                    Content["contactType"] = contact.ContactType.ToString();
                    // Null name parts become empty before trimming, e.g. first name Ann with a
                    // null last name gives Ann.
                    Content["contactName"] = $"{contact.FirstName ?? string.Empty} {contact.LastName ?? string.Empty}".Trim();
                    Content["contactPhone"] = contact.Phone ?? string.Empty;
                    Content["contactMobilePhone"] = contact.MobilePhone ?? string.Empty;
                    Content["contactAccountName"] = contact.AccountName ?? string.Empty;
                    break;

                case Account account:
                    Content["contactId"] = account.Id;
                    // For accounts, users and opportunities, contactType comes from the
                    // ContactType enum member's name rather than from a field on the record.
                    Content["contactType"] = ContactType.Account.ToString();
                    Content["contactAccountName"] = (account.Name ?? string.Empty).Trim();
                    Content["contactPhone"] = account.Phone ?? string.Empty;
                    break;

                case User user:
                    Content["contactId"] = user.Id;
                    Content["contactType"] = ContactType.User.ToString();
                    Content["contactAccountName"] = (user.Username ?? string.Empty).Trim();
                    // Uses the first listed phone number; a null or empty list gives an empty
                    // string.
                    Content["contactPhone"] = user.PhoneNumbers?.FirstOrDefault()?.PhoneNumber ?? string.Empty;
                    break;
                // Opportunities write only id, type and name, so phone keys set by an earlier call
                // stay as they were.
                case Opportunity opportunity:
                    Content["contactId"] = opportunity.Id;
                    Content["contactType"] = ContactType.Opportunity.ToString();
                    Content["contactAccountName"] = (opportunity.Name ?? string.Empty).Trim();
                    break;
            }

            return this;
        }
    }
}
