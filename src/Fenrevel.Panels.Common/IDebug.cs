namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// The HL/LL Debug Interface to allow for verification of multi-panel system connections
    /// </summary>
    public interface IDebug
    {
        /// <summary>
        /// clear
        /// </summary>
        void Clear();

        /// <summary>
        /// Pause regular processing
        /// </summary>
        Task<bool> Pause();

        /// <summary>
        /// Pause regular processing of on SLC loop
        /// </summary>
        /// <param name="slc">SLC loop</param>
        Task<bool> Pause(Slc slc);

        /// <summary>
        /// Resume regular processing
        /// </summary>
        Task<bool> Resume();

        /// <summary>
        /// Resume regular processing of on SLC loop
        /// </summary>
        /// <param name="slc">SLC loop</param>
        Task<bool> Resume(Slc slc);

        /// <summary>
        /// Request point status
        /// </summary>
        /// <param name="addr">SLC address</param>
        Task<List<DebugReadData>> Read(int addr);

        /// <summary>
        /// Request point status
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="loc">location of point</param>
        Task<List<DebugReadData>> Read(int addr, SlcRegisters loc);

        /// <summary>
        /// Request point status
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="loc">location of point</param>
        /// <param name="slc">SLC loop</param>
        Task<List<DebugReadData>> Read(int addr, SlcRegisters loc, Slc slc);

        /// <summary>
        /// Request point input status
        /// </summary>
        /// <param name="addr">SLC address</param>
        Task<SlcInputStates> ReadInput(int addr);

        /// <summary>
        /// Request point input status
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="loc">location of point</param>
        Task<SlcInputStates> ReadInput(int addr, SlcRegisters loc);

        /// <summary>
        /// Request point input status
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="loc">location of point</param>
        /// <param name="slc">SLC loop</param>
        Task<SlcInputStates> ReadInput(int addr, SlcRegisters loc, Slc slc);

        /// <summary>
        /// Write settings to a point (Disable, enable, etc.)
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="settings">Settings to write</param>
        Task<bool> Write(int addr, List<DebugWriteData> settings);

        /// <summary>
        /// Write settings to a point (Disable, enable, etc.)
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="settings">Settings to write</param>
        /// <param name="loc">location of point</param>
        Task<bool> Write(int addr, List<DebugWriteData> settings, SlcRegisters loc);

        /// <summary>
        /// Write settings to a point (Disable, enable, etc.)
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="settings">Settings to write</param>
        /// <param name="loc">location of point</param>
        /// <param name="slc">SLC loop</param>
        Task<bool> Write(int addr, List<DebugWriteData> settings, SlcRegisters loc, Slc slc);

        /// <summary>
        /// Write settings to a point (Disable, enable, etc.)
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="value">Settings to write</param>
        Task<bool> WriteOutput(int addr, SlcOutputValues value);

        /// <summary>
        /// Write settings to a point (Disable, enable, etc.)
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="value">Settings to write</param>
        /// <param name="loc">location of point</param>
        Task<bool> WriteOutput(int addr, SlcOutputValues value, SlcRegisters loc);

        /// <summary>
        /// Write settings to a point (Disable, enable, etc.)
        /// </summary>
        /// <param name="addr">SLC address</param>
        /// <param name="value">Settings to write</param>
        /// <param name="loc">location of point</param>
        /// <param name="slc">SLC loop</param>
        Task<bool> WriteOutput(int addr, SlcOutputValues value, SlcRegisters loc, Slc slc);

        /// <summary>
        /// Enable or disable High level debug
        /// </summary>
        /// <param name="enable">True to enable, false to disable</param>
        Task<bool> HighLevelDebug(bool enable);

        /// <summary>
        /// Enable or disable High level debug
        /// </summary>
        /// <param name="enable">True to enable, false to disable</param>
        /// <param name="slc">SLC loop</param>
        Task<bool> HighLevelDebug(bool enable, Slc slc);

        /// <summary>
        /// Enable or disable Low level debug
        /// </summary>
        /// <param name="enable">True to enable, false to disable</param>
        Task<bool> LowLevelDebug(bool enable);

        /// <summary>
        /// Enable or disable Low level debug
        /// </summary>
        /// <param name="enable">True to enable, false to disable</param>
        /// <param name="slc">SLC loop</param>
        Task<bool> LowLevelDebug(bool enable, Slc slc);
    }
}
