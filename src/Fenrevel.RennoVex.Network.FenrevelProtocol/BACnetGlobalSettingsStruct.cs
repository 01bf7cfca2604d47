/*
 * Carries a BACnet settings message of eight fields, each written by To and read back by From
 * under a fixed tag number from 0 to 7. ClientPort is the one field that can be left out of the
 * output. The constructor gives every field a default, so an object that is never read from still
 * serializes predictably. To and From pass a single success flag through all their calls for the
 * caller to inspect afterwards.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

#pragma warning disable 0219
#pragma warning disable 0162

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	public class BACnetGlobalSettingsStruct : Message
	{
		/// <summary>
		/// Message identifier for this type; each class in these files uses a different value while
		/// all share the same ProtocolVersion.
		/// </summary>
		public const ushort MessageEnum = 24;
		public const uint ProtocolVersion = 20;
		/// <summary>
		/// -1 means unset: the constructor starts the port here, To then omits tag 0, and From
		/// passes -1 as the default for that tag.
		/// </summary>
		private int _ClientPort;
		public int ClientPort
		{
			get { return _ClientPort; }
			set { _ClientPort = value; }
		}

		private uint _ClientID;
		public uint ClientID
		{
			get { return _ClientID; }
			set { _ClientID = value; }
		}

		private string _ClientName;
		public string ClientName
		{
			get { return _ClientName; }
			set { _ClientName = value; }
		}

		private uint _WhoIsWait;
		public uint WhoIsWait
		{
			get { return _WhoIsWait; }
			set { _WhoIsWait = value; }
		}

		private uint _BBMDAddress;
		public uint BBMDAddress
		{
			get { return _BBMDAddress; }
			set { _BBMDAddress = value; }
		}

		private uint _BBMDPort;
		public uint BBMDPort
		{
			get { return _BBMDPort; }
			set { _BBMDPort = value; }
		}

		private uint _BBMDTimeToLive;
		public uint BBMDTimeToLive
		{
			get { return _BBMDTimeToLive; }
			set { _BBMDTimeToLive = value; }
		}

		private uint _ClientAddress;
		public uint ClientAddress
		{
			get { return _ClientAddress; }
			set { _ClientAddress = value; }
		}

		public BACnetGlobalSettingsStruct(ProtocolBuffer buffer) : base(buffer)
		{
			_ClientPort = -1;
			_ClientID = 0;
			_ClientName = string.Empty;
			_WhoIsWait = 0;
			_BBMDAddress = 0;
			_BBMDPort = 0;
			_BBMDTimeToLive = 0;
			_ClientAddress = 0;
		}

		public override void To(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			// Example: a fresh object with ClientPort -1 writes only tags 1 to 7; after setting
			// ClientPort to 5000 it writes all eight.
			if (_ClientPort != -1)
				Writer.PutValue(ref success, 0, ClientPort);
			Writer.PutValue(ref success, 1, ClientID);
			Writer.PutValue(ref success, 2, ClientName);
			Writer.PutValue(ref success, 3, WhoIsWait);
			Writer.PutValue(ref success, 4, BBMDAddress);
			Writer.PutValue(ref success, 5, BBMDPort);
			Writer.PutValue(ref success, 6, BBMDTimeToLive);
			Writer.PutValue(ref success, 7, ClientAddress);
		}

		public override void From(ref bool success)
		{
			if (this == null)
			{
				success = false;
				return;
			}
			// The only read in this class that passes true, paired with -1, the value To treats as
			// unset.
			Reader.GetValue(ref success, 0, ref _ClientPort, true, -1);
			Reader.GetValue(ref success, 1, ref _ClientID, false, 0);
			Reader.GetValue(ref success, 2, ref _ClientName, false, "");
			Reader.GetValue(ref success, 3, ref _WhoIsWait, false, 0);
			Reader.GetValue(ref success, 4, ref _BBMDAddress, false, 0);
			Reader.GetValue(ref success, 5, ref _BBMDPort, false, 0);
			Reader.GetValue(ref success, 6, ref _BBMDTimeToLive, false, 0);
			Reader.GetValue(ref success, 7, ref _ClientAddress, false, 0);
		}
	}
}
