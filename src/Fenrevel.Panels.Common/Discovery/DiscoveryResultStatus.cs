/*
 * Reports how a discovery attempt ended; Success is 0, the enum's default value.
 */
namespace Fenrevel.Panels.Common.Discovery;

public enum DiscoveryResultStatus
{
    Success,
    NoConfigurationDatabase,
    InvalidAddress
}
