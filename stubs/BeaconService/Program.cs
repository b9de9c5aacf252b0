// Stand-in for the Beacon server: code-first gRPC over HTTP/2 on a loopback port, state in memory.
using BeaconService;
using ProtoBuf.Grpc.Server;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCodeFirstGrpc();
builder.Services.AddSingleton<BeaconServer>();

var app = builder.Build();
app.MapGrpcService<BeaconServer>();
app.Run();
