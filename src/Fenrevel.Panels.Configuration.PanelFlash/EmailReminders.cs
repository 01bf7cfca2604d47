/*
 * Holds reminder email data as a FlashHeader, an address list of MaximumReminderEmailAddresses
 * entries, one text block of MaximumReminderEmailTextLength characters, then MaximumReminderEmails
 * ReminderEmail entries. Serialize and Deserialize walk these four parts in the same order. Init
 * allocates the two arrays at their fixed sizes.
 */
using Newtonsoft.Json;

using Fenrevel.Core.Extensions;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
	public sealed class EmailReminders : IFlashRecord
	{
		public static readonly int MaximumReminderEmailAddresses = 40;
		/// <summary>
		/// Limits a single string field, not a per-reminder array, despite the plural property
		/// name.
		/// </summary>
		public static readonly int MaximumReminderEmailTextLength = 2000;
		public static readonly int MaximumReminderEmails = 8;
		private FlashHeader _header;
		private EmailAddress[] _reminderEmailAddresses;
		private string _reminderEmailBodies;
		private ReminderEmail[] _reminderEmails;

		public FlashHeader Header
		{
			get => _header;
			set => _header = value;
		}

		public EmailAddress[] ReminderEmailAddresses
		{
			get => _reminderEmailAddresses;
			set => _reminderEmailAddresses = value;
		}

		public string ReminderEmailBodies
		{
			get => _reminderEmailBodies;
			set => _reminderEmailBodies = value;
		}

		public ReminderEmail[] ReminderEmails
		{
			get => _reminderEmails;
			set => _reminderEmails = value;
		}

		public void Serialize(Stream stream)
		{
			_header.Serialize(stream);
			Structure.SerializeArray(stream, _reminderEmailAddresses, MaximumReminderEmailAddresses);
			// This field sits between the two arrays, so its width decides where the ReminderEmail
			// array starts in the stream.
			Structure.SerializeString(stream, _reminderEmailBodies, MaximumReminderEmailTextLength);
			Structure.SerializeArray(stream, _reminderEmails, MaximumReminderEmails);
		}

		public void Deserialize(Stream stream)
		{
			_header = new FlashHeader();
			_header.Deserialize(stream);
			_reminderEmailAddresses = Structure.DeserializeArray<EmailAddress>(stream, MaximumReminderEmailAddresses);
			_reminderEmailBodies = Structure.DeserializeString(stream, MaximumReminderEmailTextLength);
			_reminderEmails = Structure.DeserializeArray<ReminderEmail>(stream, MaximumReminderEmails);
		}

		public void Init()
		{
			this.InitFields();
			ReminderEmailAddresses = Structure.NewArray<EmailAddress>(MaximumReminderEmailAddresses);
			ReminderEmails = Structure.NewArray<ReminderEmail>(MaximumReminderEmails);
		}
	}
}
