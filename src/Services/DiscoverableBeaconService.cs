/*
 * Looks up a client for IBeaconService through the discovery base class. It uses the service name
 * from a private BeaconContract instance.
 */
using Microsoft.Extensions.Configuration;
using ServiceRegister;
using CYVITIX.Service.Base.Services.Discovery;

namespace CYVITIX.Beacon.Contract.Services
{
    [SingletonService(false)]
    public class DiscoverableBeaconService : DiscoverableService<IBeaconService>, IServiceUpdateListener
    {
        private readonly BeaconContract _contract = new();

        public DiscoverableBeaconService(IServiceProvider services, IConfiguration configuration)
            : base(services, configuration)
        {
        }

        public override string ServiceName => _contract.ServiceName;

        /// <summary>
        /// Passes the contract's fixed service name to the base lookup. Both discoverable services
        /// in this namespace therefore resolve under the same name.
        /// </summary>
        public override Task<IBeaconService> GetServiceAsync(CancellationToken cancellationToken = default)
        {
            return base.GetServiceAsync(_contract.ServiceName, cancellationToken);
        }
    }
}
