/*
 * Declares one handler for each kind of XML message the panel sends, covering login, version and
 * status messages, TFTP transfer steps, events, commands, central-station traffic, encryption,
 * time requests, walk tests and commissioning. Every handler returns nothing and receives the
 * message as a raw XmlElement, so each implementation does its own parsing.
 */
using System.Xml;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// The connection interface that descibes how this library handles messages actually sent by the panel.
    /// Requests from a client to the panel are handled in IClientPanelConnection and IServerPanelConnection.
    /// </summary>
    public interface IConnection
    {
        void OnRefresh(XmlElement msg);

        void OnLogin(XmlElement msg);

        void OnLogout(XmlElement msg);

        /// <summary>
        /// Only this handler and Disable take a second parameter, and the caller rather than the
        /// element supplies the flag.
        /// </summary>
        void OnRemote(XmlElement msg, bool start);

        void OnVersion(XmlElement msg);

        void OnDBVersion(XmlElement msg);

        void OnPanelStatus(XmlElement msg);

        void OnIntellicomStatus(XmlElement msg);

        void OnKeyPress(XmlElement msg);

        void OnTftpHeader(XmlElement msg);

        void OnTftpRead(XmlElement msg);

        void OnTftpWrite(XmlElement msg);

        void OnTftpData(XmlElement msg);

        void OnTftpAbort(XmlElement msg);

        void OnTftpDone(XmlElement msg);

        void OnCSAck(XmlElement msg);

        void Drill(XmlElement msg);

        void Silence(XmlElement msg);

        void Reset(XmlElement msg);

        /// <summary>
        /// The caller chooses byZone; IServerPanelConnection likewise has one OnDisableRequest
        /// overload for a zone and another for a point.
        /// </summary>
        void Disable(XmlElement msg, bool byZone);

        void Activate(XmlElement msg);

        void Ack(XmlElement msg);

        void OnRefreshEnd(XmlElement msg);

        void OnCsCid(XmlElement msg);

        void OnCsSia(XmlElement msg);

        void OnCsBegin(XmlElement msg);

        void OnCsEnd(XmlElement msg);

        void OnEvent(XmlElement msg);

        void OnSmokeMask(XmlElement msg);

        void OnRemoteData(XmlElement msg);

        void OnHeartbeat(XmlElement msg);

        void OnInfo(XmlElement msg);

        void OnCmdResponse(XmlElement msg);

        void OnSilenced(XmlElement msg);

        void OnResound24Hour(XmlElement msg);

        void OnTftpAckedData(XmlElement msg);

        /// <summary>
        /// OnTftpAckedData and OnTftpDataAck are separate members. OnTftpDataAck has the same name
        /// as the block-acknowledgement callback in IClientPanelConnection.
        /// </summary>
        void OnTftpDataAck(XmlElement msg);

        void OnInfoIntellicom(XmlElement msg);

        void OnOverflow(XmlElement msg);

        void OnEncrypted(XmlElement msg);

        void OnEncrypt(XmlElement msg);

        void OnKeyChange(XmlElement msg);

        void OnSntp(XmlElement msg);

        void OnWalkTest(XmlElement msg);

        void OnCommission(XmlElement msg);

        void OnCommissionTimer(XmlElement msg);

        void Uninterpreted(XmlElement msg);

        void OnDebugData(XmlElement msg);

        /// <summary>
        /// Catchall, Uninterpreted and OnDebugData are separate members, so an implementation must
        /// provide each of them even when they do the same thing.
        /// </summary>
        void Catchall(XmlElement msg);
    }
}
