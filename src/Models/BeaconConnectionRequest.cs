/*
 * Connection request whose Available flag defaults to true and is a required data member.
 */
using System.Runtime.Serialization;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class BeaconConnectionRequest
    {
        [DataMember(Order = 1, IsRequired = true)] public bool Available { get; set; } = true;
    }
}
