/*
 * Talks to the link service over an IpcComClient by writing XML request strings, and turns each
 * incoming response into an event chosen by its method attribute. Start must be called before
 * anything arrives: it subscribes OnMessage and begins polling for status and counters. Status
 * replies are not raised as events but are merged into the shared ErrorCache. Every parsed
 * message, handled or not, then raises MessageReceived, which the IpcClientStatusMonitor created
 * in the constructor uses to detect silence.
 */
using System.Collections;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using Fenrevel.Core.App;
using Fenrevel.Link.Core.IpcClientComms;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using Fenrevel.Panels.Configuration;

namespace Fenrevel.Link.Core;

/// <summary>
/// Ipc client which requests and receives the state of the link devices.
/// </summary>
public sealed class IpcClient : IIpcClient, IDisposable
{
  private readonly ErrorCache _errorCache;
  private readonly IpcComClient _client;
  private IDisposable _statusPoll;
  private IDisposable _countersPoll;

  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="type">The type of link device.</param>
  /// <param name="errorCache">Device errors cache.</param>
  public IpcClient(ProductTypeId type, ErrorCache errorCache)
  {
    _errorCache = errorCache;
    _client = new(type);
    ClientStatusMonitor = new(this);
  }

  /// <inheritdoc />
  public event EventHandler MessageReceived;

  /// <inheritdoc />
  public event EventHandler RecipientsCleared;

  /// <inheritdoc />
  public event EventHandler DownloadDatabaseReceived;

  /// <inheritdoc />
  public event EventHandler<ClientRecipientsResponse> ClientRecipientsReceived;

  /// <inheritdoc />
  public event EventHandler<ConfigurationMapResponse> ConfigurationRequestReceived;

  /// <inheritdoc />
  public event EventHandler<ProbeStatusResponse> ProbeStatusReceived;

  /// <inheritdoc />
  public event EventHandler<DescriptionUpdateResponse> DescriptionUpdateReceived;

  /// <inheritdoc />
  public event EventHandler<CounterResponse> CountersReceived;

  /// <inheritdoc />
  public IpcClientStatusMonitor ClientStatusMonitor { get; }

  /// <inheritdoc />
  public void Start()
  {
    _client.Message += OnMessage;
    // Both polls are given a 1000 ms interval, so status and counters are each requested about
    // once a second while the client runs.
    _statusPoll = Poll.Create(RequestStatus, 1000);
    _countersPoll = Poll.Create(RequestCounters, (int)TimeSpan.FromSeconds(1).TotalMilliseconds);
  }

  /// <inheritdoc />
  public void Dispose()
  {
    // The null-conditional calls let Dispose run even if Start was never called. The polls are
    // stopped before the client is released.
    _statusPoll?.Dispose();
    _countersPoll?.Dispose();
    _client.Message -= OnMessage;
    _client?.Dispose();
  }

  /// <inheritdoc />
  public void RequestClients() => Write("<request method=\"Recipients\" />");

  /// <inheritdoc />
  public void ClearRecipients(IEnumerable<ClientRecipient> recipients)
  {
    var clients = recipients.Select(r =>
    {
      var client = new XElement("recipient");
      var hasInstanceNumber = !string.IsNullOrEmpty(r.InstanceNumber);
      // An entry with an instance number is sent by instance only, otherwise by its address. For
      // example, ("3", x) gives <recipient instance="3"/>.
      client.SetAttributeValue(hasInstanceNumber ? "instance" : "address", hasInstanceNumber ? r.InstanceNumber : r.IPAddress);
      return client;
    }).ToList();

    var xml = new XElement("request", clients);
    xml.SetAttributeValue("method", "ClearRecipients");
    Write(new XDocument(xml).ToString());
  }

  /// <inheritdoc />
  public void WriteDatabase(string serialNumber, PanelConfiguration panelData)
  {
    using var stream = new MemoryStream();
    var panelConfigurationFile = new PanelConfigurationFile();
    panelConfigurationFile.Add(panelData);
    // The panel is wrapped as the single entry of a configuration file. Its bytes travel
    // base64-encoded as the request text, with the serial number as an attribute, which is the
    // layout DownloadDatabaseRequest reads back.
    new PanelConfigurationFileWriter().WriteToStream(stream, panelConfigurationFile);
    var base64Buffer = Convert.ToBase64String(stream.ToArray());
    var xml = new XElement("request", base64Buffer);
    xml.SetAttributeValue("method", "DownloadDatabase");
    xml.SetAttributeValue("SerialNumber", serialNumber);
    Write(new XDocument(xml).ToString());
  }

  /// <inheritdoc />
  public void RequestConfigurationMap() => Write("<request method=\"ConfigurationMap\" />");

  /// <inheritdoc />
  public void RequestProbe(string address) => Write($"<request method=\"ProbeStatus\" Address=\"{address}\"/>");

  private void RequestStatus() => Write("<request method=\"Status\" />");

  private void RequestCounters() => Write("<request method=\"Counters\" />");

  private void Write(string xmlContent)
  {
    // Lock is static, so writes from the polls and from callers are serialized across every
    // IpcClient instance.
    lock (Lock)
    {
      _client?.Write(xmlContent);
    }
  }

  private void OnMessage(string message)
  {
    // Malformed XML makes Parse throw, in which case MessageReceived is not raised.
    var messageXml = XDocument.Parse(message);
    var responseMethod = messageXml.Descendants("response").FirstOrDefault()?.Attribute("method")?.Value ?? string.Empty;
    switch (responseMethod)
    {
      case "Status":
        // Merging is deferred to Application.Current.OnIdle; ErrorCache raises collection-change
        // notifications and messaging updates while it merges.
        Application.Current.OnIdle(() => _errorCache.Merge(SystemStatusResponse.Parse(messageXml).SelectMany(s => s.Statuses)));
        break;
      case "Counters":
        CountersReceived?.Invoke(this, new(messageXml));
        break;
      case "Recipients":
        ClientRecipientsReceived?.Invoke(this, new(messageXml));
        break;
      case "ClearRecipients":
        RecipientsCleared?.Invoke(this, EventArgs.Empty);
        break;
      case "ConfigurationSaved":
        ConfigurationRequestReceived?.Invoke(this, new(messageXml.Descendants("response").FirstOrDefault()?.Value, true));
        break;
      case "ConfigurationSaveFailed":
        ConfigurationRequestReceived?.Invoke(this, new(messageXml.Descendants("response").FirstOrDefault()?.Value, false));
        break;
      case "ProbeStatus":
        // ProbeStatusResponse parses this text as an invariant-culture integer, so non-numeric or
        // missing text throws.
        ProbeStatusReceived?.Invoke(this, new(messageXml.Descendants("response").FirstOrDefault()?.Value));
        break;
      case "DownloadDatabase":
        DownloadDatabaseReceived?.Invoke(this, EventArgs.Empty);
        break;
      case "DescriptionUpdate":
        // Missing address or description attributes become empty strings.
        DescriptionUpdateReceived?.Invoke(this, new(
          messageXml.Descendants("response").FirstOrDefault()?.Attribute("address")?.Value  ?? string.Empty,
          messageXml.Descendants("response").FirstOrDefault()?.Attribute("description")?.Value  ?? string.Empty));
        break;
    }

    // Raised for every parsed message, including methods the switch does not match.
    MessageReceived?.Invoke(this, EventArgs.Empty);
  }

  private static object Lock { get; } = new();
}
