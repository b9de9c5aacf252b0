extern alias stub;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Tests;

/// <summary>
/// The Beacon stand-in on a loopback port and the gateway pointed at it, as the README starts them.
/// </summary>
public sealed class Servers : IDisposable
{
    private const string Issuer = "dotnet-user-jwts";
    /// <summary>
    /// One random key per fixture: Client signs every token with it, and StartGateway hands the
    /// same bytes to the gateway as its only signing key, so tokens from another run are rejected.
    /// </summary>
    private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);
    private readonly WebApplicationFactory<stub::BeaconService.BeaconServer> _beacon = new();

    public Servers()
    {
        // Port 0 lets the OS pick a free port. The port accepts only HTTP/2 because gRPC without
        // TLS has no protocol negotiation and must speak HTTP/2 from the start.
        _beacon.UseKestrel(options => options.Listen(IPAddress.Loopback, 0, listen => listen.Protocols = HttpProtocols.Http2));
        _beacon.StartServer();
        Gateway = StartGateway(_beacon.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First());
    }

    public WebApplicationFactory<Program> Gateway { get; }

    /// <summary>
    /// UseSetting overrides the gateway's configuration: DiscoverableService looks up the Beacon
    /// address under Services:&lt;name&gt;, and the JwtBearer handler takes its accepted issuer and
    /// base64 key from the SigningKeys entry. Passing an empty beaconUrl gives a gateway with no
    /// Beacon address, which the 503 test uses.
    /// </summary>
    public WebApplicationFactory<Program> StartGateway(string beaconUrl) => new WebApplicationFactory<Program>().WithWebHostBuilder(builder => builder
        .UseSetting("Services:CYVITIX.Beacon", beaconUrl)
        .UseSetting("Authentication:Schemes:Bearer:SigningKeys:0:Issuer", Issuer)
        .UseSetting("Authentication:Schemes:Bearer:SigningKeys:0:Value", Convert.ToBase64String(_key)));

    public HttpClient Client(string tenant, string user, WebApplicationFactory<Program>? gateway = null)
    {
        var client = (gateway ?? Gateway).CreateClient();
        var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = "http://127.0.0.1:5000",
            Claims = new Dictionary<string, object> { ["tenant"] = tenant, ["sub"] = user },
            SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(_key), SecurityAlgorithms.HmacSha256)
        });
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return client;
    }

    public void Dispose()
    {
        Gateway.Dispose();
        _beacon.Dispose();
    }
}

/// <summary>
/// xUnit builds one Servers for every class in the servers collection and runs that collection's
/// tests one after another.
/// </summary>
[CollectionDefinition("servers")]
public class ServersCollection : ICollectionFixture<Servers>;

[Collection("servers")]
public class EndpointTests(Servers servers)
{
    /// <summary>
    /// On success the wrappers serialise their payload under data, so that part is returned. On an
    /// error status the body is the GrpcError itself, for example {"code":503,"message":...}, and
    /// is returned whole.
    /// </summary>
    private static async Task<JsonElement> Data(HttpResponseMessage response, HttpStatusCode expected = HttpStatusCode.OK)
    {
        Assert.Equal(expected, response.StatusCode);
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        return expected == HttpStatusCode.OK ? body.GetProperty("data") : body;
    }

    private static async Task<JsonElement> Get(HttpClient client, string url) => await Data(await client.GetAsync(url));

    private static async Task<JsonElement> Post(HttpClient client, string url, object body) => await Data(await client.PostAsJsonAsync(url, body));

    /// <summary>
    /// Returns each notification's content.text in list order, which is newest first. Without a
    /// query only the default first page is read.
    /// </summary>
    private static async Task<string[]> Notifications(HttpClient client, string user, string query = "")
        => (await Get(client, $"/api/v1/user/{user}/notifications{query}")).EnumerateArray().Select(n => n.GetProperty("content").GetProperty("text").GetString()!).ToArray();

    [Fact]
    public async Task Connect_gives_url_and_token_and_records_availability()
    {
        var client = servers.Client("t-connect", "ann");

        var connection = await Post(client, "/api/v1/beacon", new { available = false });

        // ConnectAsync appends the escaped tenant and subject to the configured connection URL, so
        // the URL ends in /t-connect/ann.
        Assert.EndsWith("/t-connect/ann", connection.GetProperty("connectionUrl").GetString());
        Assert.NotEmpty(connection.GetProperty("accessToken").GetString()!);
        // Single holds only because no other test connects or updates a user in tenant t-connect.
        var status = (await Get(client, "/api/v1/beacon/tenant/user-availability")).EnumerateArray().Single();
        Assert.False(status.GetProperty("available").GetBoolean());
        Assert.Equal(1, status.GetProperty("connectionCount").GetInt32());
    }

    [Fact]
    public async Task Signal_is_delivered_only_to_a_connected_user()
    {
        var client = servers.Client("t-signal", "ann");
        await Post(client, "/api/v1/beacon", new { available = true });

        // The tenant is not in the body; it is taken from the token. ann has a status with
        // ConnectionCount 1 after the connect above, while bob has none.
        var toConnected = await Post(client, "/api/v1/beacon/signal", new { operationName = "Ping", userId = "ann", notificationType = 1, message = "{}" });
        var toStranger = await Post(client, "/api/v1/beacon/signal", new { operationName = "Ping", userId = "bob", notificationType = 1, message = "{}" });
        var unnamed = await client.PostAsJsonAsync("/api/v1/beacon/signal", new { operationName = "", userId = "ann", message = "{}" });

        Assert.True(toConnected.GetProperty("successful").GetBoolean());
        // An undelivered signal is still a 200 answer, with successful false.
        Assert.False(toStranger.GetProperty("successful").GetBoolean());
        Assert.Equal(HttpStatusCode.BadRequest, unnamed.StatusCode);
    }

    [Fact]
    public async Task Tenant_list_holds_that_tenants_users_only()
    {
        var update = new { available = true, deviceType = "Web", lastActiveTime = DateTime.UtcNow };
        await Post(servers.Client("t-list", "ann"), "/api/v1/beacon/user/ann/availability", update);
        await Post(servers.Client("t-other", "bob"), "/api/v1/beacon/user/bob/availability", update);

        var users = await Get(servers.Client("t-list", "ann"), "/api/v1/beacon/tenant/user-availability");

        // Statuses are keyed by tenant and user, so bob, stored under t-other, is absent from
        // t-list's list.
        Assert.Equal(["ann"], users.EnumerateArray().Select(u => u.GetProperty("userId").GetString()));
    }

    [Fact]
    public async Task Inquire_knows_only_the_callers_tenants_users()
    {
        await Post(servers.Client("t-inquire", "ann"), "/api/v1/beacon/user/ann/availability", new { available = true });

        var known = await Get(servers.Client("t-inquire", "bob"), "/api/v1/beacon/user/ann/availability");
        var otherTenant = await servers.Client("t-elsewhere", "bob").GetAsync("/api/v1/beacon/user/ann/availability");

        Assert.True(known.GetProperty("available").GetBoolean());
        Assert.Equal(HttpStatusCode.NotFound, otherTenant.StatusCode);
    }

    [Fact]
    public async Task Update_is_stored_and_a_call_makes_the_user_unavailable()
    {
        var client = servers.Client("t-update", "ann");

        await Post(client, "/api/v1/beacon/user/ann/availability", new { available = true, deviceType = "Mobile", lastActiveTime = DateTime.UtcNow, activeCallId = "call-1", userStatusId = "busy" });

        var status = await Get(client, "/api/v1/beacon/user/ann/availability");
        // The body says available true, yet the stored value is expected to be false because the
        // update carries an active call id.
        Assert.False(status.GetProperty("available").GetBoolean());
        Assert.Equal("Mobile", status.GetProperty("deviceType").GetString());
        Assert.Equal("call-1", status.GetProperty("activeCallId").GetString());
    }

    [Fact]
    public async Task Queue_status_shows_a_scheduled_notification_until_it_is_due()
    {
        var client = servers.Client("t-queue", "ann");
        // A schedule date one day ahead is later than now, so AddNotification puts the message in
        // the schedule queue instead of storing it.
        await Post(client, "/api/v1/user/ann/notifications", new { notificationType = 1, scheduleDateTime = DateTime.UtcNow.AddDays(1), content = new { text = "later" } });

        var queue = await Get(client, "/api/v1/beacon/redisQueueStatus?queueType=Schedule");
        var unknown = await client.GetAsync("/api/v1/beacon/redisQueueStatus?queueType=Nope");

        // Contains, not Single, because the schedule queue is shared by all tenants and other
        // tests may add to it.
        Assert.Contains(queue.GetProperty("scheduleQueueMessages").EnumerateArray(), m => m.GetProperty("userId").GetString() == "ann" && m.GetProperty("tenantCode").GetString() == "t-queue");
        // The queued message is promoted only once its due time has passed, so ann has no
        // notification yet.
        Assert.Empty(await Notifications(client, "ann"));
        Assert.Equal(HttpStatusCode.BadRequest, unknown.StatusCode);
    }

    [Fact]
    public async Task Bulk_create_adds_a_notification_for_each_user()
    {
        var client = servers.Client("t-bulk", "ann");

        // No schedule date is given, so each item is stored at once, under its own user with the
        // token's tenant.
        await Post(client, "/api/v1/notifications", new { notifications = new[] { new { userId = "bulk-ann", content = new { text = "a" } }, new { userId = "bulk-bob", content = new { text = "b" } } } });

        // The list filters by user id only, not by tenant, which is why these tests use user names
        // that no other test uses.
        Assert.Equal(["a"], await Notifications(client, "bulk-ann"));
        Assert.Equal(["b"], await Notifications(client, "bulk-bob"));
    }

    [Fact]
    public async Task Create_one_notification_adds_a_new_one_for_the_user()
    {
        var client = servers.Client("t-create", "ann");

        await Post(client, "/api/v1/user/create-ann/notifications", new { notificationType = 2, content = new { text = "hello" } });

        var created = (await Get(client, "/api/v1/user/create-ann/notifications")).EnumerateArray().Single();
        Assert.True(created.GetProperty("isNew").GetBoolean());
        Assert.Equal(2, created.GetProperty("notificationType").GetInt32());
        Assert.Equal("hello", created.GetProperty("content").GetProperty("text").GetString());
    }

    private static async Task<HttpClient> ThreeNotifications(Servers servers, string user)
    {
        var client = servers.Client("t-notes", user);
        foreach (var text in new[] { "first", "second", "third" })
            await Post(client, $"/api/v1/user/{user}/notifications", new { content = new { text } });
        return client;
    }

    private static async Task<string> Newest(HttpClient client, string user)
        => (await Get(client, $"/api/v1/user/{user}/notifications")).EnumerateArray().First().GetProperty("id").GetString()!;

    [Fact]
    public async Task List_is_newest_first_and_paged()
    {
        var client = await ThreeNotifications(servers, "list-ann");

        // page=2 and pageSize=1 skip (2-1)*1 = 1 entry and take 1, giving "second"; TotalPages is
        // (3+1-1)/1 = 3.
        var response = await client.GetAsync("/api/v1/user/list-ann/notifications?page=2&pageSize=1");

        Assert.Equal(["third", "second", "first"], await Notifications(client, "list-ann"));
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        var body = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal(["second"], body.GetProperty("data").EnumerateArray().Select(n => n.GetProperty("content").GetProperty("text").GetString()));
        var pagination = body.GetProperty("pagination");
        Assert.Equal(3, pagination.GetProperty("totalCount").GetInt32());
        Assert.Equal(3, pagination.GetProperty("totalPages").GetInt32());
    }

    [Fact]
    public async Task Marked_seen_notifications_leave_the_new_list()
    {
        var client = await ThreeNotifications(servers, "seen-ann");
        var newest = await Newest(client, "seen-ann");

        // Marking sets IsNew to false and stamps Seen, and the response lists exactly the
        // notifications that were marked.
        var seen = (await Data(await client.PutAsJsonAsync("/api/v1/user/seen-ann/notifications", new { notificationIds = new[] { newest } }))).EnumerateArray().Single();

        Assert.False(seen.GetProperty("isNew").GetBoolean());
        Assert.NotNull(seen.GetProperty("seen").GetString());
        // onlyNew=true drops notifications whose IsNew is false, leaving the two older ones.
        Assert.Equal(["second", "first"], await Notifications(client, "seen-ann", "?onlyNew=true"));
    }

    [Fact]
    public async Task Deleted_notification_is_gone_and_deleting_it_again_is_404()
    {
        var client = await ThreeNotifications(servers, "delete-ann");
        var newest = await Newest(client, "delete-ann");

        Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync($"/api/v1/user/delete-ann/notifications/{newest}")).StatusCode);

        Assert.Equal(["second", "first"], await Notifications(client, "delete-ann"));
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"/api/v1/user/delete-ann/notifications/{newest}")).StatusCode);
    }

    [Fact]
    public async Task Without_a_token_an_authorized_endpoint_answers_401()
    {
        // The plain factory client sends no Authorization header.
        var response = await servers.Gateway.CreateClient().PostAsJsonAsync("/api/v1/beacon", new { available = true });

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
    }

    [Fact]
    public async Task Without_a_configured_beacon_service_the_gateway_answers_503()
    {
        // With an empty Services address, discovery returns no client, and the gateway answers
        // with a GrpcError carrying 503. The extra gateway is disposed at the end of the test.
        using var gateway = servers.StartGateway("");
        var client = servers.Client("t-none", "ann", gateway);

        var beacon = await Data(await client.GetAsync("/api/v1/beacon/user/ann/availability"), HttpStatusCode.ServiceUnavailable);
        var notifications = await Data(await client.GetAsync("/api/v1/user/ann/notifications"), HttpStatusCode.ServiceUnavailable);

        Assert.Equal(503, beacon.GetProperty("code").GetInt32());
        Assert.Equal(503, notifications.GetProperty("code").GetInt32());
    }
}
