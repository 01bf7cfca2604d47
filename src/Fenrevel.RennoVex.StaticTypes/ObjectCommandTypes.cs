/*
 * Bit flags for panel, point and zone commands, with combined values naming the command set each
 * object kind accepts.
 */
using System;

using Fenrevel.Localization;

namespace Fenrevel.RennoVex.StaticTypes
{
	[LocalizeEnum]
	[Flags]
	public enum ObjectCommandTypes
	{
		None = 0,
		Acknowledge = (1 << 0),
		Silence = (1 << 1),
		Reset = (1 << 2),
		Drill = (1 << 3),
		/// <summary>
		/// Silence, Reset and Drill give 2 + 4 + 8 = 14, and PanelFire adds Acknowledge for 15.
		/// </summary>
		Panel = Silence | Reset | Drill,
		PanelFire = Panel | (1 << 0),
		Disable = (1 << 4),
		Enable = (1 << 5),
		Activate = (1 << 6),
		Deactivate = (1 << 7),
		PointDisable = Disable | Enable,
		PointActivate = Activate | Deactivate,
		/// <summary>
		/// 15 | 48 | 192 = 255, every bit from Acknowledge to Deactivate, while PointOutput leaves
		/// out the activation bits for 63.
		/// </summary>
		PointInput = PanelFire | PointDisable | PointActivate,
		PointOutput = PanelFire | PointDisable,
		ZoneDisableInputs = (1 << 9),
		ZoneDisableOutputs = (1 << 10),
		ZoneDisableAll = (1 << 11),
		ZoneEnableInputs = (1 << 12),
		ZoneEnableOutputs = (1 << 13),
		ZoneEnableAll = (1 << 14),
		ZoneDisable = ZoneDisableInputs | ZoneDisableOutputs | ZoneDisableAll | ZoneEnableInputs | ZoneEnableOutputs | ZoneEnableAll,
		Zone = Panel | ZoneDisable,
		ZoneFire = Zone | (1 << 0),
	}
}
