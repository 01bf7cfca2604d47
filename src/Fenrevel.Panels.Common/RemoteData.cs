/*
 * Reads a remote display message into the LCD text and a set of indicator states, one property per
 * known child element. Load walks the direct children, matching names exactly and
 * case-sensitively. It descends into any "led" child, so indicators may sit inside that wrapper or
 * directly under the message. Unknown elements are skipped, and properties not present keep their
 * earlier values.
 */
using System.Xml;

namespace Fenrevel.Panels.Common
{
	/// <summary>
	/// Represents the contents of a remote message
	/// </summary>
	public sealed class RemoteData
	{
		/// <summary>
		/// Only GetPiezoState yields Chirp; the indicator parser yields Off, On or Flash.
		/// </summary>
		public enum LedState : int
		{
			Off = 0,
			On = 1,
			Flash = 2,
			Chirp = 3,
		};

		public string Lcd { get; set; }
		public LedState Sil { get; set; }
		public LedState Sup { get; set; }
		public LedState Alm { get; set; }
		public LedState Pwr { get; set; }
		public LedState Rel { get; set; }
		public LedState Trb { get; set; }
		public LedState Pre { get; set; }
		public LedState Eth { get; set; }
		public LedState Pzt { get; set; }

		public void Load(XmlElement msgNode)
		{
			foreach (var child in msgNode)
			{
				var e = child as XmlElement;
				if (e != null)
				{
					if (e.Name == "lcd")
					{ 
						Lcd = e.InnerText;
					}
					else if (e.Name == "SIL")
					{
						Sil = GetLedState(e);
					}
					else if (e.Name == "SUP")
					{
						Sup = GetLedState(e);
					}
					else if (e.Name == "ALM")
					{
						Alm = GetLedState(e);
					}
					else if (e.Name == "PWR")
					{
						Pwr = GetLedState(e);
					}
					else if (e.Name == "REL")
					{
						Rel = GetLedState(e);
					}
					else if (e.Name == "TRB")
					{
						Trb = GetLedState(e);
					}
					else if (e.Name == "PRE")
					{
						Pre = GetLedState(e);
					}
					else if (e.Name == "ETH")
					{
						Eth = GetLedState(e);
					}
					else if (e.Name == "pzt")
					{
						Pzt = GetPiezoState(e);
					}
					else if (e.Name == "led") // recurse ignoring this element
					{
						Load(e);
					}
				}
			}
		}

		/// <summary>
		/// Drops the first two characters and compares the rest exactly, so "xxON" gives On and
		/// "xxFLASH" gives Flash. Empty text, any other word or lower-case text gives Off.
		/// </summary>
		private static LedState GetLedState(XmlElement element)
		{
            var ledStateString = element.InnerText;
			if(ledStateString.Length > 0)
			{ 
				ledStateString = ledStateString.Substring(2);
			}

			if (ledStateString == "ON")
			{
				return LedState.On;
			}
            else if (ledStateString == "FLASH")
            {
                return LedState.Flash;
            }
            else
            {
				return LedState.Off;
            }
		}

        /// <summary>
        /// Works like GetLedState but recognizes CHIRP instead of FLASH, so a FLASH value here
        /// reads as Off.
        /// </summary>
        private static LedState GetPiezoState(XmlElement element)
        {
            var ledStateString = element.InnerText;
            if (ledStateString.Length > 0)
            {
                ledStateString = ledStateString.Substring(2);
            }

            if (ledStateString == "ON")
            {
                return LedState.On;
            }
            else if (ledStateString == "CHIRP")
            {
                return LedState.Chirp;
            }
            else
            {
                return LedState.Off;
            }
        }
	}
}
