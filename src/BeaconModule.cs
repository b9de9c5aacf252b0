/*
 * An empty module class that implements IModule and adds no members of its own.
 */
using ServiceRegister;

namespace CYVITIX.Beacon.Contract
{
    public class BeaconModule : IModule
    {

    }
}
