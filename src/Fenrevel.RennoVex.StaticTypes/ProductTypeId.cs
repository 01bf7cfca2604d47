namespace Fenrevel.RennoVex.StaticTypes
{
	/// <summary>
	/// These values are numbered sequentially from zero, so new products go only at the end.
	/// </summary>
	public enum ProductTypeId
	{
		Unknown = 0,
		Client,
		Studio,
		RennoVexServer,
		License,
		AutoInstall,
		RennoVexBacnetServer,
		IntelliViewLink,
		BacnetLink,
		AudioServer,
		ModbusLink,
		RennoVexIntelliViewPanels,
		// products Fenrevel.FenrevelServer Server and LocalServerRoute tell apart; none is registered in ProductTypes
		CloudSetup,
		CloudConstanza,
		CloudServer,
		NetworkReader,
		PanelIO
	}
}
