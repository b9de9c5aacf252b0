// Stand-in for the outside library CYVITIX.Service.Datastore.Postgres: only the enums and the
// entity members that the contract reads.
namespace CYVITIX.Service.Datastore.Postgres.BaseEntities
{
    public abstract class BaseEntity
    {
        public string Id { get; set; } = $"{Guid.NewGuid()}";
    }
}

namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    public enum NotificationType { General, MissedCall, Voicemail, Reminder }

    public enum ContactType { Contact, Account, User, Opportunity }

    public enum CallMedium { Unknown, Web, Mobile, Phone }
}

namespace CYVITIX.Service.Datastore.Postgres.DomainModels
{
    using CYVITIX.Service.Datastore.Postgres.BaseEntities;
    using CYVITIX.Service.Datastore.Postgres.Enums;

    public class Contact : BaseEntity
    {
        public ContactType ContactType { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? PhotoUrl { get; set; }
        public string? Phone { get; set; }
        public string? MobilePhone { get; set; }
        public string? AccountName { get; set; }
    }

    public class Account : BaseEntity
    {
        public string? Name { get; set; }
        public string? Phone { get; set; }
    }

    public class User : BaseEntity
    {
        public string? Username { get; set; }
        public List<UserPhoneNumber>? PhoneNumbers { get; set; }
    }

    public class UserPhoneNumber : BaseEntity
    {
        public string? PhoneNumber { get; set; }
    }

    public class Opportunity : BaseEntity
    {
        public string? Name { get; set; }
    }
}
