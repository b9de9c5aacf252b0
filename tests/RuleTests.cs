/*
 * Tests three behaviours. Signals built by BuildSignal or converted from a web request keep their
 * payload and addressing. The contact fields added to notification content depend on the
 * assignee's runtime type. A user who has an active call id reads as unavailable even when
 * Available was set to true.
 */
using CYVITIX.Beacon.Contract.Models;
using CYVITIX.Service.Datastore.Postgres.DomainModels;
using CYVITIX.Service.Datastore.Postgres.Enums;
using Xunit;

namespace Tests;

public class RuleTests
{
    /// <summary>
    /// Record value equality lets Assert.Equal compare payloads field by field.
    /// </summary>
    private record Payload(string Text, int Count);

    [Fact]
    public void Signals_carry_their_message_and_addressing()
    {
        var full = Signal.BuildSignal("Op", "acme", "ann", new Payload("hi", 2), NotificationType.Reminder);
        // Message is raw JSON text here, while BuildSignal above takes an object.
        var web = new SendSignalWebRequest { OperationName = "Op", TenantCode = "acme", UserId = "ann", NotificationType = NotificationType.MissedCall, Message = "{\"text\":\"raw\",\"count\":1}" }.ToSignal();

        Assert.Equal(new Payload("hi", 2), full.GetMessage<Payload>());
        Assert.Equal(("acme", "ann", NotificationType.Reminder), (full.TenantCode, full.UserId, full.NotificationType));
        var addressed = Signal.BuildSignal("Op", "acme", "ann", 1);
        Assert.Equal(("acme", "ann"), (addressed.TenantCode, addressed.UserId));
        // The overloads without a user or tenant argument leave that address field null.
        Assert.Null(Signal.BuildSignal("Op", "acme", 1).UserId);
        Assert.Null(Signal.BuildSignal("Op", 1).TenantCode);
        // The lowercase JSON names are expected to map onto Text and Count.
        Assert.Equal(new Payload("raw", 1), web.GetMessage<Payload>());
        Assert.Equal(("acme", NotificationType.MissedCall), (web.TenantCode, web.NotificationType));
        Assert.Null(Signal.BuildSignal<string?>("Op", null).GetMessage<Payload>());
        // Expected result is the type's full name, "Tests.RuleTests", joined to "Sent" with a dot.
        Assert.Equal("Tests.RuleTests.Sent", Signal.BuildUniqueOperationName<RuleTests>("Sent"));
    }

    [Fact]
    public void Contact_details_follow_the_assignees_type()
    {
        var contact = new Contact { Id = "c1", ContactType = ContactType.Contact, FirstName = "Ann", AccountName = "Acme", Phone = "1" };
        // The null-forgiving operator lets null and non-assignee objects reach the method, and
        // both are expected to produce empty content.
        Dictionary<string, string> Content(object? assignee) => new CreateNotificationRequest().AddContactDetailsToContent(assignee!).Content;

        Assert.Equal("Ann", Content(contact)["contactName"]);
        // The contact has only Phone set, so its mobile phone field is expected as an empty
        // string.
        Assert.Equal("", Content(contact)["contactMobilePhone"]);
        Assert.Equal("Acme", Content(contact)["contactAccountName"]);
        // The account's padded name " Acme " is expected back trimmed as "Acme".
        Assert.Equal(("Account", "Acme", "2"), Triple(Content(new Account { Id = "a1", Name = " Acme ", Phone = "2" })));
        // With two phone numbers, only the first, "3", is expected in contactPhone.
        Assert.Equal(("User", "ann", "3"), Triple(Content(new User { Id = "u1", Username = "ann", PhoneNumbers = [new() { PhoneNumber = "3" }, new() { PhoneNumber = "4" }] })));
        Assert.Equal("", Content(new User { Id = "u2" })["contactPhone"]);
        Assert.Equal("Opportunity", Content(new Opportunity { Id = "o1", Name = "Deal" })["contactType"]);
        // An opportunity with no phone gets no contactPhone key at all, unlike a user with no
        // numbers, who gets "".
        Assert.False(Content(new Opportunity { Id = "o1" }).ContainsKey("contactPhone"));
        Assert.Empty(Content(null));
        Assert.Empty(Content("not an assignee"));

        // A null Content dictionary is still expected to come back filled.
        var typed = new CreateNotificationRequest { Content = null! }.AddContactDetailsToContent(contact).Content;
        var bulk = new BulkNotificationData().AddContactDetailsToContent(new Contact { Id = "c2", LastName = "Lee", PhotoUrl = "p" }).Content;
        Assert.Equal(("c1", "Ann", "1"), (typed["contactId"], typed["contactName"], typed["contactPhone"]));
        Assert.Equal(("c2", "Lee", "p"), (bulk["contactId"], bulk["contactName"], bulk["contactPhotoUrl"]));
    }

    private static (string, string, string) Triple(Dictionary<string, string> content)
        => (content["contactType"], content["contactAccountName"], content["contactPhone"]);

    [Fact]
    public void A_user_on_a_call_is_not_available()
    {
        // Available is set to true, but a non-empty ActiveCallId makes it read false, and an empty
        // string counts as no call.
        var onCall = new OnlineUserStatusData { Available = true, ActiveCallId = "call-1" };
        var free = new OnlineUserStatusData { Available = true, ActiveCallId = "" };

        Assert.False(onCall.Available);
        Assert.True(free.Available);
        Assert.False(new AvailabilityInquireResponse(onCall).Available);
        Assert.True(new AvailabilityInquireResponse(free).Available);
        // One entry in ActiveCallIds is enough to make this type unavailable.
        Assert.False(new OnlineUserStatus { Available = true, ActiveCallIds = ["call-1"] }.Available);
        Assert.True(new OnlineUserStatus { Available = true }.Available);
    }
}
