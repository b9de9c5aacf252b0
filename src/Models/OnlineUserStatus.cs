/*
 * Holds one user's presence as a data contract, with availability derived from a stored flag and
 * the user's active calls.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using CYVITIX.Service.Datastore.Postgres.Enums;

namespace CYVITIX.Beacon.Contract.Models;

[DataContract]
public class OnlineUserStatus
{
    private bool _available;

    [DataMember(Order = 1)]
    public bool Available
    {
        // Any active call id forces false, so a value set here may not read back; e.g. setting
        // true while one call is active still returns false.
        get => !ActiveCallIds.Any() && _available;
        set => _available = value;
    }

    [DataMember(Order = 3)]
    public CallMedium DeviceType { get; set; }

    [DataMember(Order = 4)]
    public DateTime LastActiveTime { get; set; }

    [DataMember(Order = 6)]
    public int ConnectionCount { get; set; }

    /// <summary>
    /// Serialization follows the Order values, not the declaration order, so UserId comes second,
    /// right after Available.
    /// </summary>
    [DataMember(Order = 2)]
    public string UserId { get; set; } = string.Empty;

    [DataMember(Order = 5)]
    public string[] ActiveCallIds { get; set; } = [];

    [DataMember(Order = 7)]
    public string UserStatusId { get; set; } = string.Empty;
}
