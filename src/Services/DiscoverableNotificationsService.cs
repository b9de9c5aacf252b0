/*
 * Looks up a client for INotificationsService through the discovery base class. It is keyed by the
 * same BeaconContract service name that DiscoverableBeaconService uses.
 */
using Microsoft.Extensions.Configuration;
using ServiceRegister;
using CYVITIX.Service.Base.Services.Discovery;

namespace CYVITIX.Beacon.Contract.Services
{
    [SingletonService(false)]
    public class DiscoverableNotificationsService : DiscoverableService<INotificationsService>, IServiceUpdateListener
    {
        private readonly BeaconContract _contract = new();

        public DiscoverableNotificationsService(IServiceProvider services, IConfiguration configuration)
            : base(services, configuration)
        {
        }

        public override string ServiceName => _contract.ServiceName;

        /// <summary>
        /// Ignores any other name and always asks the base class for the contract's service name,
        /// then returns its task unchanged.
        /// </summary>
        public override Task<INotificationsService> GetServiceAsync(CancellationToken cancellationToken = default)
        {
            return base.GetServiceAsync(_contract.ServiceName, cancellationToken);
        }
    }
}
