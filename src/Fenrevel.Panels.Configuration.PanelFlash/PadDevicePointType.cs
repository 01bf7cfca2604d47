namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum PadDevicePointType : byte
    {
        /// <summary>
        /// Numbered in order from 1. Inserting a name shifts every value after it.
        /// </summary>
        Unused = 0,
        Pad100Pd = 1,
        Pad100Hd,
        Pad100Cd,
        Pad100Phd,
        Pad100PhdSplit,
        Pad100Pcd,
        Pad100PcdSplit,
        Pad100Phcd,
        Pad100PhcdSplit,
        Pad100Dd,
        Pad100Sim,
        Pad100Rm,
        Pad100Nac,
        Pad100TrtiSplit,
        Pad100TrtiClaSplit,
        Pad100DimSplit,
        Pad100DimCla,
        Pad100OroiSplit,
        Pad100ZmSplit,
        Pad100ZmCla,
        Pad100Led,
        Pad100LedKSplit,
        Pad100SmSplit,
        Pad100Rb,
        Pad100Sb,
        Pad100Ddr,

        /// <summary>
        /// Point kinds that Fenrevel.RennoVex tests for but that no point record here reports; they sit apart from
        /// the device types so no record matches them.
        /// </summary>
        Zone = 200,
        Alpha,
        Event,
    }
}
