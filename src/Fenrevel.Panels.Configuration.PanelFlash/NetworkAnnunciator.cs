/*
 * Holds a flash record of 32 annunciator configurations behind a plain flash header. Serialize
 * writes the header and then the block. Deserialize builds a new header, reads it, and then reads
 * the block at the same count. Init gives the block its full 32 entries.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{

    public sealed class NetworkAnnunciator : IFlashRecord
    {
        #region Constant Variables
        /// <summary>
        /// Count used by the write, the read and Init, so changing it changes the block size in all
        /// three places at once.
        /// </summary>
        public static readonly int AnnunciatorMax = 32;
        #endregion

        #region Private Instance Variables
        private FlashHeader _header;
        private NetworkAnnunciatorConfiguration[] _configurations;
        #endregion

        #region Public Variables
        public FlashHeader Header
        {
            get => _header;
            set => _header = value;
        }
        public NetworkAnnunciatorConfiguration[] Configurations
        {
            get => _configurations;
            set => _configurations = value;
        }
        #endregion
        #region Methods
        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            Structure.SerializeArray(stream, _configurations, AnnunciatorMax);
        }

        public void Deserialize(Stream stream)
        {
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _configurations = Structure.DeserializeArray<NetworkAnnunciatorConfiguration>(stream, AnnunciatorMax);
        }

        public void Init()
        {
            Structure.InitFields(this);
            Configurations = Structure.NewArray<NetworkAnnunciatorConfiguration>(AnnunciatorMax);
        }
        #endregion
    }

}
