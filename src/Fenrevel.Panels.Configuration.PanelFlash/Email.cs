/*
 * Holds mail settings: an SMTP server name, address and port, a POP3 server name, address and
 * port, a local domain, and the user's address and password. Each IP address is kept as a uint
 * field and exposed as an IPAddress through the ToIPAddress and ToUInt extension methods, so the
 * stream carries the integer form. Serialize writes the header followed by nine fields, and
 * Deserialize reads them back in the same order and with the same string widths.
 */
using System.Net;

using Newtonsoft.Json;

using Fenrevel.Core.Extensions;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class Email : IFlashRecord
	{
		/// <summary>
		/// Field widths passed to Structure. Both server names share MailServerNameLength, so the
		/// SMTP and POP3 names are each bounded at 40.
		/// </summary>
		public static readonly int MailServerNameLength = 40;
		public static readonly int DomainNameLength = 24;
		public static readonly int EmailAddressLength = 40;
		public static readonly int EmailPasswordLength = 16;

		private FlashHeader _header;
		private string _smtpServerName;
		private uint _smtpIPAddress; // source is 4 bytes
		private ushort _smtpPortNumber;
		private string _pop3ServerName;
		private uint _pop3IPAddress; // source is 4 bytes
		private ushort _pop3PortNumber;
		private string _localDomainName;
		private string _userEmailAddress;
		private string _userPassword;

		public FlashHeader Header
		{
			get => _header;
			set => _header = value;
		}

		// originally 40 byte array (ASCII) + '\0'
		public string SmtpServerName
		{
			get => _smtpServerName;
			set => _smtpServerName = value;
		}

		/// <summary>
		/// Converts on every access: the getter builds a new IPAddress from the stored uint, and
		/// the setter stores the converted uint. The byte order therefore follows those extension
		/// methods.
		/// </summary>
		public IPAddress SmtpIPAddress
		{
			get => _smtpIPAddress.ToIPAddress();
			set => _smtpIPAddress = value.ToUInt();
		}

		public ushort SmtpPortNumber
		{
			get => _smtpPortNumber;
			set => _smtpPortNumber = value;
		}

		// originally 40 byte array (ASCII) + '\0'
		public string Pop3ServerName
		{
			get => _pop3ServerName;
			set => _pop3ServerName = value;
		}

		public IPAddress Pop3IPAddress
		{
			get => _pop3IPAddress.ToIPAddress();
			set => _pop3IPAddress = value.ToUInt();
		}

		public ushort Pop3PortNumber
		{
			get => _pop3PortNumber;
			set => _pop3PortNumber = value;
		}

		// originally 24 byte array (ASCII) + '\0'
		public string LocalDomainName
		{
			get => _localDomainName;
			set => _localDomainName = value;
		}

		// originally 40 byte array (ASCII) + '\0'
		public string UserEmailAddress
		{
			get => _userEmailAddress;
			set => _userEmailAddress = value;
		}

		// originally 16 byte array (ASCII) + '\0'
		public string UserPassword
		{
			get => _userPassword;
			set => _userPassword = value;
		}

		/// <summary>
		/// The order here must match Deserialize exactly. Each string is written with its own
		/// length constant, so giving one of them a different width shifts all the fields that
		/// follow it.
		/// </summary>
		public void Serialize(Stream stream)
		{
			_header.Serialize(stream);
			Structure.SerializeString(stream, _smtpServerName, MailServerNameLength);
			// The address is written as the raw uint that the setter produced, not as text.
			Structure.SerializeInt(stream, _smtpIPAddress, typeof(uint));
			Structure.SerializeInt(stream, _smtpPortNumber, typeof(ushort));
			Structure.SerializeString(stream, _pop3ServerName, MailServerNameLength);
			Structure.SerializeInt(stream, _pop3IPAddress, typeof(uint));
			Structure.SerializeInt(stream, _pop3PortNumber, typeof(ushort));
			Structure.SerializeString(stream, _localDomainName, DomainNameLength);
			Structure.SerializeString(stream, _userEmailAddress, EmailAddressLength);
			Structure.SerializeString(stream, _userPassword, EmailPasswordLength);
		}

		public void Deserialize(Stream stream)
		{
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_smtpServerName = Structure.DeserializeString(stream, MailServerNameLength);
			_smtpIPAddress = Structure.DeserializeInt<uint>(stream, typeof(uint));
			_smtpPortNumber = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_pop3ServerName = Structure.DeserializeString(stream, MailServerNameLength);
			_pop3IPAddress = Structure.DeserializeInt<uint>(stream, typeof(uint));
			_pop3PortNumber = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
			_localDomainName = Structure.DeserializeString(stream, DomainNameLength);
			_userEmailAddress = Structure.DeserializeString(stream, EmailAddressLength);
			_userPassword = Structure.DeserializeString(stream, EmailPasswordLength);
		}

		public void Init()
		{
			this.InitFields();
		}
	}
}
