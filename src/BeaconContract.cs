/*
 * Describes this service for discovery: a fixed name, a version taken from the assembly, an empty
 * security key, and default service and gateway URLs that can be replaced.
 */
using CYVITIX.Service.Base.Models.Discovery;

namespace CYVITIX.Beacon.Contract
{
    public class BeaconContract : IServiceContract
    {
        public string ServiceName => "CYVITIX.Beacon";
        /// <summary>
        /// Interpolating the version gives its dotted text, and a null version gives an empty
        /// string.
        /// </summary>
        public string ServiceVersion { get; } = $"{typeof(BeaconContract).Assembly.GetName().Version}";

        public string SecurityKey { get; set; } = string.Empty;

        public string ServiceUrl { get; set; } = "https://localhost:5054";
        public string GatewayUrl { get; set; } = "https://localhost:5000";
    }
}
