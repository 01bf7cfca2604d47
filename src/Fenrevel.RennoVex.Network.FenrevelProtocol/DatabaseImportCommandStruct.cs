using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// DatabaseImportCommandStruct - command to import all data from specified database.
    /// </summary>
    public class DatabaseImportCommandStruct : Message
    {
        #region Constants

        /// <summary>
        /// Must equal the case in ProtocolMessage.CreateData that builds this type (69).
        /// </summary>
        public const ushort MessageEnum = 69;
        public const uint ProtocolVersion = 20;

        #endregion

        #region Members

        private string _Source = "";

        #endregion

        #region Properties

        public string Source
        {
            get { return _Source; }
            set { _Source = value; }
        }

        #endregion

        public DatabaseImportCommandStruct(ProtocolBuffer buffer) : base(buffer)
        {
        }

        /// <summary>
        /// Put all values into the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void To(ref bool success)
        {
            if (this == null)
            { success = false; return; }

            // write values
            Writer.PutValue(ref success, 0, Source);
        }

        /// <summary>
        /// Get all values from the structure.
        /// </summary>
        /// <param name="success">'false' if failed.</param>
        public override void From(ref bool success)
        {
            if (this == null)
            { success = false; return; }

            // read values
            Reader.GetValue(ref success, 0, ref _Source, false, "");
        }

    };

}
