/*
 * Ranks HTTP probe outcomes; GeneralFailure is 0 and therefore the default.
 */
namespace Fenrevel.Panels.Common
{
    public enum HttpProbeState
    {
        GeneralFailure,
        CantConnect,
        NotAPanel,
        Valid
    }
}
