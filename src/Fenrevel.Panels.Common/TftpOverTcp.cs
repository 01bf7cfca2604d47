/*
 * Carries TFTP-style file reads and writes as XML messages over one ServerConnection, taking file
 * contents from TcpServer and handing uploads back to it. A read answers with a tftpheader holding
 * the base64 login reply and loads the file. RetrieveNext then hands out one 512-byte
 * tftpackeddata block each time OnDataAcked confirms the previous one, ending with tftpdone. A
 * write checks the server's login, writer and download state and replies with a header. It then
 * collects tftpdata blocks until a short block or tftpdone passes the file to TftpFilePutter.
 * _readLock is taken while a read buffer is loaded or stepped through.
 */
using System;
using System.IO;
using System.Xml;

namespace Fenrevel.Panels.Common
{
    class TftpOverTcp : IDisposable
    {
        private const int BlockSize = 512;

        private readonly TcpServer _server;
        private readonly ServerConnection _connection;

        private string _writeFileName;
        private MemoryStream _writeFileBuf;

        private readonly object _readLock = new object();
        private byte[] _readFileBuf;
        private int _readFileOffset;
        private bool _readFileAcked;

        public TftpOverTcp(TcpServer server, ServerConnection panel)
        {
            _server = server;
            _connection = panel;
        }

        public void OnTftpRead(XmlElement msg)
        {
            // The header is always the successful login reply, whichever file is asked for.
            MemoryStream hdr = _server.TftpFileGetter("1234_1234.Fenrevel_dummy_login", null);
            MemoryStream data = _server.TftpFileGetter(msg.InnerText, _connection);
            // An unknown file name gets no reply at all.
            if (hdr != null && data != null)
            {
                int block = 1;
                var blkElement = msg.SelectSingleNode("descendant::block");
                if (blkElement != null)
                {
                    // A block number that does not parse becomes 0 and so starts at byte 0, like
                    // block 1.
                    int.TryParse(blkElement.InnerText, out block);
                }

                var xmldoc = new XmlDocument();
                XmlElement xml = xmldoc.CreateElement("tftpheader");
                xmldoc.AppendChild(xml);
                xml.InnerText = Convert.ToBase64String(hdr.ToArray());
                _connection.Send(xmldoc, true, false);

                lock (_readLock)
                {
                    _readFileBuf = data.ToArray();
                    // The requested block number sets the starting offset, clamped to the file
                    // length; block 1 starts at byte 0, as RetrieveNext numbers them.
                    _readFileOffset = (int)Math.Clamp((long)(block - 1) * BlockSize, 0L, _readFileBuf.Length);
                    // Marked acked so the first block is ready without waiting. Example: block 3
                    // starts at byte 1024. The long arithmetic keeps large block numbers from
                    // overflowing before the clamp, and a block past the end makes RetrieveNext
                    // send tftpdone at once.
                    _readFileAcked = true;
                }
            }
        }

        public void OnTftpWrite(XmlElement msg)
        {
            MemoryStream stream;
            // While another connection holds the configuration write, the not-logged-in reply is
            // given. DownloadEnabled is read only after the login checks pass, so only those
            // attempts restart its timer.
            if (_server.DownloadLoggedIn == false || _server.IsWritingConfiguration)
                stream = _server.TftpFileGetter("1234_1234.Fenrevel_not_loggedin", _connection);
            else if (_server.DownloadEnabled == false)
                stream = _server.TftpFileGetter("1234_1234.Fenrevel_panel_not_enabled", _connection);
            else
            {
                stream = _server.TftpFileGetter("1234_1234.Fenrevel_login", _connection);
                // Claims the configuration write for this connection until TftpFilePutter runs or
                // the download window expires.
                _server.BeginConfigurationWrite(_connection);
                _writeFileName = msg.InnerText;
                _writeFileBuf = new MemoryStream();
            }

            var xmldoc = new XmlDocument();
            XmlElement xml = xmldoc.CreateElement("tftpheader");
            xmldoc.AppendChild(xml);
            var streamArray = stream.ToArray();
            xml.InnerText = Convert.ToBase64String(streamArray);
            _connection.Send(xmldoc, true, false);
        }

        public void OnTftpData(XmlElement msg, bool toAck)
        {
            byte[] data = Convert.FromBase64String(msg.SelectSingleNode("descendant::data").InnerText);
            if (_writeFileBuf != null)
            {
                _writeFileBuf.Write(data, 0, data.Length);
                // A block shorter than 512 bytes ends the file. Example: 1300 bytes arrive as 512,
                // 512 and 276, while a 1024-byte file needs an empty block or tftpdone to end.
                if (data.Length < BlockSize)
                {
                    _server.TftpFilePutter(_writeFileName, _writeFileBuf);
                    _writeFileName = null;
                    _writeFileBuf.Dispose();
                    _writeFileBuf = null;
                }

                if (toAck)
                {
                    var xmldoc = new XmlDocument();
                    XmlElement xml = xmldoc.CreateElement("tftpdataack");
                    xmldoc.AppendChild(xml);
                    // The ack echoes the text of the block element; for the last block it is sent
                    // after the file has been stored.
                    xml.InnerText = msg.SelectSingleNode("descendant::block").InnerText;
                    _connection.Send(xmldoc, true, false);
                }
            }
            else
            {
                var xmldoc = new XmlDocument();
                XmlElement xml = xmldoc.CreateElement("tftpabort");
                xmldoc.AppendChild(xml);
                xml.InnerText = "No download in progress";
                _connection.Send(xmldoc, true, false);
            }
        }

        public void OnTftpAbort(XmlElement msg)
        {
            // Drops both transfers; with no buffer loaded, RetrieveNext keeps returning false.
            _readFileBuf = null;
            _readFileOffset = 0;
            _readFileAcked = true;
            _writeFileName = null;
            _writeFileBuf?.Dispose();
            _writeFileBuf = null;
        }

        public void OnTftpDone(XmlElement msg)
        {
            if (_writeFileBuf != null)
            {
                // Ends a write whose length is an exact multiple of 512, which no short block can
                // end.
                _server.TftpFilePutter(_writeFileName, _writeFileBuf);
                _writeFileName = null;
                _writeFileBuf.Dispose();
                _writeFileBuf = null;
            }
            else
            {
                var xmldoc = new XmlDocument();
                XmlElement xml = xmldoc.CreateElement("tftpabort");
                xmldoc.AppendChild(xml);
                xml.InnerText = "no download in progress";
                _connection.Send(xmldoc, true, false);
            }
        }

        public void OnDataAcked(XmlElement msg)
        {
            // Lets RetrieveNext send the next block; the block number in the ack is not checked.
            _readFileAcked = true;
        }

        public bool RetrieveNext(out XmlDocument xmlDocument)
        {
            // There is nothing to send while no read is loaded or the last block still awaits its
            // ack.
            if (_readFileBuf == null || !_readFileAcked)
            {
                xmlDocument = null;
                return false;
            }

            lock (_readLock)
            {
                if (_readFileOffset < _readFileBuf.Length)
                {
                    int length = BlockSize;
                    if (_readFileBuf.Length - _readFileOffset < BlockSize)
                    {
                        length = _readFileBuf.Length - _readFileOffset;
                    }

                    byte[] data = new byte[length];
                    Buffer.BlockCopy(_readFileBuf, _readFileOffset, data, 0, length);

                    xmlDocument = new XmlDocument();
                    XmlElement xml = xmlDocument.CreateElement("tftpackeddata");
                    xmlDocument.AppendChild(xml);

                    XmlElement blk = xmlDocument.CreateElement("block");
                    xml.AppendChild(blk);
                    // Blocks are numbered from 1, so offset 1024 gives block 3.
                    blk.InnerText = ((_readFileOffset / BlockSize) + 1).ToString();

                    XmlElement dat = xmlDocument.CreateElement("data");
                    xml.AppendChild(dat);
                    dat.InnerText = Convert.ToBase64String(data);

                    _readFileOffset += length;
                    // The next block waits for OnDataAcked.
                    _readFileAcked = false;
                    return true;
                }

                // After the last block has been acked, the read is cleared, and tftpdone is sent
                // here directly as well as returned.
                _readFileOffset = 0;
                _readFileBuf = null;
                xmlDocument = new XmlDocument();
                XmlElement xml2 = xmlDocument.CreateElement("tftpdone");
                xmlDocument.AppendChild(xml2);
                _connection.Send(xmlDocument, true, false);
                return true;
            }
        }

        public void Dispose()
        {
            // Only an unfinished write buffer needs releasing.
            _writeFileBuf?.Dispose();
            _writeFileBuf = null;
        }
    }
}
