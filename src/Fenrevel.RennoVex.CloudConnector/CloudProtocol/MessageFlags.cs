/*
 * Bit flags for protocol messages; 0x03 marks a high-priority response.
 */
using System;

namespace Fenrevel.RennoVex.CloudConnector.CloudProtocol
{
	[Flags]
	public enum MessageFlags
	{
		Response      = 0x01,
		HighPriority  = 0x02,
	}
}
