// The gateway: hosts the contract's controllers on HTTP and finds the Beacon service by name.
using Asp.Versioning;
using CYVITIX.Beacon.Contract;
using CYVITIX.Service.Base.Extensions;
using ServiceRegister;

var builder = WebApplication.CreateBuilder(args);

// SendSignalWebRequest.TenantCode is non-nullable but hidden from JSON: it is set from the token.
builder.Services.AddControllers(options => options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true)
    .AddApplicationPart(typeof(BeaconModule).Assembly);
builder.Services.AddApiVersioning(options => options.DefaultApiVersion = new ApiVersion(1, 0)).AddMvc();
builder.Services.AddAuthentication().AddJwtBearer();
builder.Services.AddAuthorization();
builder.Services.AddRequestData();
builder.Services.AddModule(new BeaconModule());

var app = builder.Build();
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();
app.Run();
