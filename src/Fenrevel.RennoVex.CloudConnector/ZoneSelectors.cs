/*
 * Flags choosing which points to select; AllPoints equals 3, with both bits set.
 */
using System;

namespace Fenrevel.RennoVex.CloudConnector
{
	[Flags]
	public enum ZoneSelectors
	{
		None          = 0,
		InputPoints   = 1,
		OutputPoints  = 2,
		AllPoints     = InputPoints | OutputPoints,
	}
}
