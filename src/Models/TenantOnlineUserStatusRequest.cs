/*
 * Asks for the online user statuses of the tenant named by TenantCode.
 */
using System.Runtime.Serialization;
using CYVITIX.Service.Base.Extensions;

namespace CYVITIX.Beacon.Contract.Models
{
    [DataContract]
    public class TenantOnlineUserStatusRequest
    {
        [DataMember(Order = 1)] public string TenantCode { get; set; } = string.Empty;
    }
}
