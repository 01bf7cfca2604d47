namespace Fenrevel.Panels.Common;

/// <summary>
/// The members are declared in rough order of how far a probe got before stopping. The numeric
/// values follow declaration order starting at 0.
/// </summary>
public enum ProbeState
{
    /// <summary>
    /// The address is possibly valid, but nothing answered.
    /// </summary>
    TimedOut,
    /// <summary>
    /// The address is not valid.
    /// </summary>
    NoAddress,
    /// <summary>
    /// The address does not exist on the network.
    /// </summary>
    Nonexistant,
    /// <summary>
    /// The address exists on the network, but the machine refuses connection.
    /// </summary>
    Refused,
    /// <summary>
    /// The address exists on the network and the machine responded. Your network
    /// application may complain about a broken protocol though, because it doesn't
    /// necessarily indicate that communication has succeeded.
    /// </summary>
    GotResponse,
    /// <summary>
    /// The address exists on the network, but you do not have permission to talk to
    /// it due to a firewall or other reason.
    /// </summary>
    Inaccessible,
    /// <summary>
    /// The address appears to be valid, but we have not done any checking, as the authenticator rejected us as invalid.
    /// </summary>
    Established,
    /// <summary>
    /// The address appears to be valid.
    /// </summary>
    Valid,
    Unusable,

    /// <summary>
    /// States of a link or Studio probe (its diagnostics) that no connection reports.
    /// </summary>
    Unknown,
    ServerNotRunning,
    Dirty,
    Duplicate,
    /// <summary>
    /// No probe answered for the address (Fenrevel.Link.Core's status reply when no handler sets one).
    /// </summary>
    Offline,
    /// <summary>
    /// A configured panel's route watches the address (Fenrevel.FenrevelServer Server.LookupProbeStatus).
    /// </summary>
    Monitoring
}
