namespace Fenrevel.Panels.Common
{
    using System;
    using Fenrevel.Panels.Configuration.PanelFlash;

    /// <summary>Class to mimic the point address object in legacy projects.</summary>
    [Serializable]
    public sealed class PointAddress
    {
        /// <summary>Gets or sets the device type.</summary>
        public PLinkDeviceType PLinkType { get; set; }

        /// <summary>Gets or sets the plink id.</summary>
        public int PLinkId { get; set; }

        /// <summary>Gets or sets the point id.</summary>
        public int PointId { get; set; }

        /// <summary>Gets or sets the sub point id.</summary>
        public int SubpointId { get; set; }

        /// <summary>Gets or sets the network id.</summary>
        public int NetworkId { get; set; }
    }
}
