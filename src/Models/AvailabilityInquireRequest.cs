/*
 * Request naming the tenant and user whose availability is asked for. Both fields default to empty
 * strings and serialize as members one and two.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class AvailabilityInquireRequest
    {
        [DataMember(Order = 1)] public string TenantCode { get; set; } = string.Empty;
        [DataMember(Order = 2)] public string UserId { get; set; } = string.Empty;
    }
}
