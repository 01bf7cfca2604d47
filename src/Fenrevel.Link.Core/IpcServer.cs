/*
 * Answers XML requests that arrive through an IpcComServer. OnMessage reads the method attribute
 * of the first request element and builds a matching request object. It then raises that request's
 * event so handlers can fill it in, and writes the object's XML back as the reply. An unknown or
 * missing method gets no reply. Description updates are queued per address and sent only after the
 * next Status reply. Start must be called before any message is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;

namespace Fenrevel.Link.Core
{
	public sealed class IpcServer : IIpcServer
	{
		/// <summary>
		/// Static, so writes from every IpcServer instance are serialized, not just this
		/// instance's.
		/// </summary>
		private static object Lock { get; } = new object();
		
		private readonly IpcComServer _server;

		/// <summary>
		/// Pending description updates, keyed by address. Whenever both locks are held, the lock on
		/// this dictionary is taken before Lock.
		/// </summary>
		private readonly Dictionary<string, DescriptionUpdateResponse> _descriptionUpdates =
			new Dictionary<string, DescriptionUpdateResponse>();

		public IpcServer(ProductTypeId type)
		{
			_server = new IpcComServer(type);
		}

		public event EventHandler<ClientRecipientsRequest> RecipientsClearRequestReceived;

		public event EventHandler<ClientRecipientsRequest> ClientRecipientsRequestReceived;

		public event EventHandler<ConfigurationMapRequest> ConfigurationMapRequestReceived;

		public event EventHandler<ProbeStatusRequest> ProbeStatusRequestReceived;

		public event EventHandler<SystemStatusRequest> SystemStatusRequestReceived;

		public event EventHandler<DownloadDatabaseRequest> DownloadDatabaseRequestReceived;

		public event EventHandler<CounterRequest> CounterRequestReceived;

		public void Start()
		{
			_server.Message += OnMessage;
		}

		public void Dispose()
		{
			_server.Message -= OnMessage;
			_server?.Dispose();
		}

		public void WriteDescriptionUpdate(DescriptionUpdateResponse response)
		{
			// Only the newest update per address is kept: a second update for the same address
			// before a flush replaces the first.
			lock (_descriptionUpdates)
			{
				if (_descriptionUpdates.ContainsKey(response.Address))
				{
					_descriptionUpdates[response.Address] = response;
				}
				else
				{
					_descriptionUpdates.Add(response.Address, response);
				}
			}
		}

		public void WriteDescriptionUpdates()
		{
			// Holding the dictionary lock for the whole flush makes WriteDescriptionUpdate wait.
			// As a result, no update can be added between the writes and Clear and then be lost.
			lock (_descriptionUpdates)
			{
				foreach (KeyValuePair<string, DescriptionUpdateResponse> update in _descriptionUpdates)
				{
					lock (Lock)
					{
						_server?.Write(update.Value.ToXml());
					}
				}

				_descriptionUpdates.Clear();
			}
		}

		private void Write(string xmlContent)
		{
			lock (Lock)
			{
				_server?.Write(xmlContent);
			}
		}

		private void OnMessage(string message)
		{
			// Malformed XML makes XDocument.Parse throw, and then no reply is written.
			XDocument doc = XDocument.Parse(message);

			string method = doc.Descendants("request").FirstOrDefault()?.Attribute("method")?.Value
			                ?? string.Empty;

			switch (method)
			{
				case "Status":
				{
					SystemStatusRequest request = new SystemStatusRequest();
					// Handlers run synchronously and fill the request before it is serialized.
					// With no handler attached, the unfilled request is still answered.
					SystemStatusRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					// Queued description updates follow the Status reply, and the queue is then
					// emptied.
					WriteDescriptionUpdates();
					break;
				}

				case "Recipients":
				{
					var request = new ClientRecipientsRequest();
					ClientRecipientsRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					break;
				}

				case "ClearRecipients":
				{
					ClientRecipientsRequest request = new ClientRecipientsRequest(doc);
					RecipientsClearRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					break;
				}

				case "ConfigurationMap":
				{
					string root = doc.Descendants("path").FirstOrDefault()?.Value;
					var request = new ConfigurationMapRequest(root);
					ConfigurationMapRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					break;
				}

				case "ProbeStatus":
				{
					// A missing request element or Address attribute gives an empty address.
					string address = doc.Descendants("request").FirstOrDefault()?.Attribute("Address")?.Value
					                 ?? string.Empty;

					var request = new ProbeStatusRequest(address);
					ProbeStatusRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					break;
				}

				case "DownloadDatabase":
				{
					DownloadDatabaseRequest request = new DownloadDatabaseRequest(doc);
					DownloadDatabaseRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					break;
				}

				case "Counters":
				{
					CounterRequest request = new CounterRequest();
					CounterRequestReceived?.Invoke(this, request);
					Write(request.ToXml());
					break;
				}
			}
		}
	}
}
