/*
 * Panel model identifiers; Unknown is 0, the default of an unset field, and the rest count up in
 * declaration order, so reordering changes the numbers of later members.
 */
namespace Fenrevel.Panels.Configuration
{
    public enum PanelModelId
    {
        Unknown,
        JfsIP60,
        JfsIP127,
        JfsIP4000,
        Pfc6075,
        Pfc6075R,
        Pfc6030,
        Pfc6006,
        Pfc6127,
        Pfc6127R,
        Pfc6200,
        Pfc6500,
        Pfc6500R,
        Pfc6800,
        Pfc4064,
        P100,
        P200,
        P300,
        P400,
        P400R,
        Afc50,
        Afc100,
        Afc1000,
        Ipa60,
        Ipa100,
        Ipa4000,
        Arc100,
        Ap100,
        Ap4001,
        Gtsa7
    }
}
