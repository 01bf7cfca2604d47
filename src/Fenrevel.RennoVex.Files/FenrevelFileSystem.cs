/*
 * Root entry point that hands out the data tree and the program folders, each made on first access
 * through Lazy and then reused. The data directory comes from a factory: the public constructor
 * builds the default DataDirectory, while the internal one accepts any IDataDirectory source. All
 * four program folder objects end up at the same path, because ProgramsDirectory caches the
 * resolved folder in static state on first use.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using System;

    public sealed class FenrevelFileSystem : FileSystem, IFenrevelFileSystem
    {
        private readonly Lazy<IDataDirectory> _data;
        private readonly Lazy<IRennoVexProgramsDirectory> _rennoVexPrograms;
        private readonly Lazy<ILinkProgramsDirectory> _intelliViewPrograms;
        private readonly Lazy<ILinkProgramsDirectory> _bacnetPrograms;
        private readonly Lazy<ILinkProgramsDirectory> _modbusPrograms;

        public FenrevelFileSystem() : this(() => new DataDirectory()) { }
        internal FenrevelFileSystem(Func<IDataDirectory> getDataDirectory)
        {
            _data = new Lazy<IDataDirectory>(getDataDirectory);
            _rennoVexPrograms = new Lazy<IRennoVexProgramsDirectory>(() => new RennoVexProgramsDirectory());
            _intelliViewPrograms = new Lazy<ILinkProgramsDirectory>(() => new IntelliViewProgramsDirectory());
            _bacnetPrograms = new Lazy<ILinkProgramsDirectory>(() => new BacnetProgramsDirectory());
            _modbusPrograms = new Lazy<ILinkProgramsDirectory>(() => new ModbusProgramsDirectory());
        }

        public IDataDirectory Data => _data.Value;
        public IRennoVexProgramsDirectory RennoVexPrograms => _rennoVexPrograms.Value;
        public ILinkProgramsDirectory IntelliViewPrograms => _intelliViewPrograms.Value;
        public ILinkProgramsDirectory BacnetPrograms => _bacnetPrograms.Value;
        public ILinkProgramsDirectory ModbusPrograms => _modbusPrograms.Value;
    }
}
