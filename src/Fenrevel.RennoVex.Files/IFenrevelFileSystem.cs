using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;


/// <summary>
/// Provides access to the RennoVex/LREDS default file system.
/// </summary>
public interface IFenrevelFileSystem : IFileSystem
{
	/// <summary>
	/// Provides access to the Data directory in the RennoVex/LREDS default file system.
	/// </summary>
	IDataDirectory Data { get; }

	/// <summary>
	/// Provides access to the LREDS directory in the RennoVex/LREDS default file system.
	/// </summary>
	IRennoVexProgramsDirectory RennoVexPrograms { get; }

	/// <summary>
	/// Provides access to Link (LV-8XX/LV-9XX) file system for intelliview panels.
	/// </summary>
	ILinkProgramsDirectory IntelliViewPrograms { get; }

	/// <summary>
	/// Provides access to Link (LV-8XX/LV-9XX) file system for BACnet.
	/// </summary>
	ILinkProgramsDirectory BacnetPrograms { get; }

	/// <summary>
	/// Provides access to Link (LV-8XX/LV-9XX) file system for Modbus.
	/// </summary>
	ILinkProgramsDirectory ModbusPrograms { get; }
}
