/*
 * Serves a read-only view of one server data directory over the routed protocol. The constructor
 * takes a one-time snapshot of the entries directly under the root. MessageHandler then answers
 * each message type: object-list requests from that snapshot, blob requests with file bytes (or
 * with bytes from the client for registered special paths), and maintenance requests with an OK.
 * Each reply is built in a TransmitBuffer from the request, closed, and sent back at UI priority.
 * URIs map to disk by replacing the "/filesystem" prefix with the root path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Network.Client {
  internal sealed class FileSystemRoute: Route {
    private const string InternalFileSystemRoute = "/filesystem";
    private readonly Client         _client;
    /// <summary>
    /// Full paths captured once in the constructor, so entries added or removed later never appear
    /// in object lists.
    /// </summary>
    private readonly List<string>   _files = new List<string>();
    private readonly List<string>   _subdirs = new List<string>();
    /// <summary>
    /// Stored lower-cased with the invariant culture so IsSpecialBlob matches case-insensitively; a
    /// null params array yields an empty set.
    /// </summary>
    private readonly HashSet<string> _specialBlobPaths;

    public FileSystemRoute(Client client, Router router, IApplicationExit exiter, params string[] specialBlobPaths): base(ObjectTypeId.FileSystem, string.Empty, router, exiter, InternalFileSystemRoute) {
      _client = client;
      _specialBlobPaths = specialBlobPaths?.Select(s => s.ToLowerInvariant()).ToHashSet() ?? new HashSet<string>();

      // The remainder after the prefix is empty here, so this resolves to the root path itself.
      var dir = new DirectoryInfo(UriToFullPath(InternalFileSystemRoute));

      // Collect the files
      foreach (var v in dir.GetFiles("*.*")) {
        // Only the top level of the root is listed, since GetFiles and GetDirectories are called
        // without a recursive search option.
        _files.Add(v.FullName);
      }

      // Collect the directories
      foreach (var v in dir.GetDirectories("*.*")) {
        _subdirs.Add(v.FullName);
      }
    }

    /// <summary>
    /// A message whose ReceiveBuffer does not report success is dropped with no reply.
    /// </summary>
    protected override void MessageHandler(Protocols.Runtime.ProtocolBuffer message) {
      var updateInstance1 = new ReceiveBuffer<ProtocolMessage, RoutingInfo>(message);

      if (updateInstance1.Success()) {
        var m1 = updateInstance1.Message;
        var r1 = updateInstance1.RoutingInfo();

        switch (m1.MessageType) {
          // Accepted and ignored so it does not fall through to the routing error in default.
          case MessageTypes.MaintenanceResponse: {
            break;
          }

          case MessageTypes.ObjectList: {
            // Only the request variant is answered; any other object-list variant is echoed back
            // as a DER_NOTSUPPORTED error.
            if (m1.ObjectList.MessageType == ObjectListRequestStruct.MessageEnum) {
              SendBack(ObjectList(m1, message), Router.UIPriority);
              break;
            }
            else {
              var txbuffer = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.ObjectList, message, m1);
              txbuffer.Message.ObjectList.MessageType = ObjectListErrorStruct.MessageEnum;
              txbuffer.Message.ObjectList.Error.Error = ObjectListErrorStruct.ObjectListErrorResponseEnum.DER_NOTSUPPORTED;
              txbuffer.Close();
              SendBack(txbuffer.Buffer, Router.UIPriority);
              break;
            }
          }

          case MessageTypes.BlobRequest: {
            SendBack(ReadBlob(m1, message), Router.UIPriority);
            break;
          }

          case MessageTypes.MaintenanceRequest: {
            var txbuffer = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.MaintenanceResponse, message, m1);
            txbuffer.Message.MaintenanceResponse.ResponseType = MaintenanceResponseStruct.MaintenanceResponseTypeEnum.MR_OK;
            txbuffer.Close();
            SendBack(txbuffer.Buffer, Router.UIPriority);
            break;
          }

          default: {
            // Unknown types go to the router as unprocessed rather than being answered here.
            RouterInstance.RoutingError(message, RoutingStateStruct.ResponseTypeEnum.RT_UNPROCESSED_MESSAGE_TYPE);
            break;
          }
        }
      }
    }

    public override bool Open() {
      return base.Open();
    }

    public override bool Close() {
      return base.Close();
    }

    /// <summary>
    /// Entries are written subdirectories first, then files, at indices 0 to count-1. Name holds
    /// the full path and UriPrefix holds the last segment with its leading slash, so
    /// "D:\data\Global\logs" gives "/logs". Any exception while filling the list becomes
    /// DER_INVALIDURI, as does a destination that does not start with "/filesystem".
    /// </summary>
    public ProtocolBuffer ObjectList(ProtocolMessage m1, Protocols.Runtime.ProtocolBuffer request) {
      var txbuf = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.ObjectList, request, m1);

      if (IsFileSystemRoute(txbuf.Dest)) {
        try {
          var count = _files.Count + _subdirs.Count;
          txbuf.Message.ObjectList.MessageType = ObjectListResponseStruct.MessageEnum;
          var response = txbuf.Message.ObjectList.Response;
          response.ObjectListInfoCreate(count, txbuf.Buffer);
          // The total has already sized the list, so count is reused as the write index.
          count = 0;

          foreach (var v in _subdirs) {
            response.ObjectListInfo(count).Type = (uint)ObjectTypeId.FileSystem;
            response.ObjectListInfo(count).UriPrefix = StripPath(v);
            response.ObjectListInfo(count).Name = v;
            count = count + 1;
          }

          foreach (var v in _files) {
            response.ObjectListInfo(count).Type = (uint)ObjectTypeId.File;
            response.ObjectListInfo(count).UriPrefix = StripPath(v);
            response.ObjectListInfo(count).Name = v;
            count = count + 1;
          }
        }
        catch {
          txbuf.Message.ObjectList.MessageType   = ObjectListErrorStruct.MessageEnum;
          txbuf.Message.ObjectList.Error.Error   = ObjectListErrorStruct.ObjectListErrorResponseEnum.DER_INVALIDURI;
        }
      }
      else {
        txbuf.Message.ObjectList.MessageType   = ObjectListErrorStruct.MessageEnum;
        txbuf.Message.ObjectList.Error.Error   = ObjectListErrorStruct.ObjectListErrorResponseEnum.DER_INVALIDURI;
      }
      txbuf.Close();
      return txbuf.Buffer;
    }

    public ProtocolBuffer ReadBlob(ProtocolMessage m1, Protocols.Runtime.ProtocolBuffer request) {
      var txbuf = new TransmitBuffer<ProtocolMessage, RoutingInfo>(MessageTypes.BlobResponse, request, m1);

      Logger.Log("$$$$$" + IsSpecialBlob(UriToRelativePath(txbuf.Dest)));
      // The check uses the path after the prefix, so "/filesystem/Config.bin" is looked up as
      // "/Config.bin". The lower-cased form is what the client receives.
      if (IsSpecialBlob(UriToRelativePath(txbuf.Dest))) {
        var relativePath = UriToRelativePath(txbuf.Dest).ToLower(CultureInfo.InvariantCulture);
        // When the client returns false, the reply is BR_ERROR with no data.
        if (_client.CallOnClientSpecialBlobRead(relativePath, out var remoteBlob)) {
          txbuf.Message.BlobResponse.ResponseCode = BlobResponseStruct.BlobResponseEnum.BR_OK;
          txbuf.Message.BlobResponse.DataCreate(remoteBlob.Length);
          for (var i = 0; i < remoteBlob.Length; i++) {
            txbuf.Message.BlobResponse.Data(i, remoteBlob[i]);
          }
        }
        else {
          txbuf.Message.BlobResponse.ResponseCode = BlobResponseStruct.BlobResponseEnum.BR_ERROR;
        }
      }
      else {
        FileInfo file = null;
        byte[] data = null;
        try {
          file = new FileInfo(UriToFullPath(txbuf.Dest));
          // Clearing these harmless flags lets the equality checks below reject entries whose
          // remaining attributes are exactly Directory or Device.
          var attribs = (file.Attributes & ~(  // Note that symbolic links (reparse points) are allowed
              FileAttributes.Archive | FileAttributes.Compressed | FileAttributes.Encrypted | FileAttributes.Hidden |
              FileAttributes.IntegrityStream | FileAttributes.NoScrubData | FileAttributes.NotContentIndexed |
              FileAttributes.ReadOnly));
          // IsUnderFileSystemRoot rejects destinations that resolve outside the root after
          // normalisation, for example one containing "..". A rejected or missing file leaves data
          // null and yields BR_ERROR.
          if (!IsUnderFileSystemRoot(file.FullName) || !file.Exists || attribs == FileAttributes.Directory || attribs == FileAttributes.Device) {
            file = null;
          }
          else {
            data = File.ReadAllBytes(file.FullName);
          }
        }
        catch {
          // Exceptions from path parsing or reading also end as BR_ERROR rather than escaping the
          // handler.
          file = null;
        }

        if (file != null) {
          txbuf.Message.BlobResponse.ResponseCode = BlobResponseStruct.BlobResponseEnum.BR_OK;
          // The buffer is sized from the bytes actually read, the same count the copy loop runs
          // over.
          txbuf.Message.BlobResponse.DataCreate(data.Length);

          for (var v = 0; v < data.Length; v++) {
            txbuf.Message.BlobResponse.Data(v, data[v]);
          }
        }
        else {
          txbuf.Message.BlobResponse.ResponseCode = BlobResponseStruct.BlobResponseEnum.BR_ERROR;
        }
      }
      txbuf.Close();
      return txbuf.Buffer;
    }

    /// <summary>
    /// Ordinal, case-sensitive comparison of the first characters against "/filesystem".
    /// </summary>
    public static bool IsFileSystemRoute(string uri) {
      var routeLen = InternalFileSystemRoute.Length;
      return uri.Substring(0, routeLen) == InternalFileSystemRoute;
    }

    /// <summary>
    /// This route reports itself as not deleteable.
    /// </summary>
    public override bool Deleteable => false;

    private bool IsSpecialBlob(string path) {
      return _specialBlobPaths.Contains(path.ToLowerInvariant());
    }

    /// <summary>
    /// Returns an empty string when the prefix does not match. In ReadBlob, FileInfo then throws on
    /// the empty path, and the catch turns that into BR_ERROR.
    /// </summary>
    private static string UriToFullPath(string uri) {
      var fullPath = string.Empty;
      var routeLen = InternalFileSystemRoute.Length;
      if (uri.Substring(0, routeLen) == InternalFileSystemRoute) {
        fullPath = FileSystemRootPath() + uri.Substring(routeLen);
      }
      return fullPath;
    }

    private static string UriToRelativePath(string uri) {
      var relativePath = string.Empty;
      var routeLen = InternalFileSystemRoute.Length;
      if (uri.Substring(0, routeLen) == InternalFileSystemRoute) {
        relativePath = uri.Substring(routeLen);
      }
      return relativePath;
    }

    /// <summary>
    /// Backslashes become slashes first. "a/b/c.txt" gives "/c.txt", while a path with no slash or
    /// ending in a slash is returned whole.
    /// </summary>
    private static string StripPath(string path) {
      var stripped = string.Empty;
      path = path.Replace('\\', '/');
      var last = path.LastIndexOf('/');
      if ((last == -1) || (last == path.Length - 1)) {
        stripped = path;
      }
      else {
        stripped = path.Substring(last);
      }
      return stripped;
    }

    private static string FileSystemRootPath() {
      // The root is the server data path followed by "Global".
      return Path.Combine(ProductTypes.Get(ProductTypeId.RennoVexServer).DataPath, "Global");
    }

    private static bool IsUnderFileSystemRoot(string fullPath) {
      // A single trailing separator is forced onto the root so that a sibling such as "Global2"
      // cannot pass the prefix test. The comparison ignores case.
      var root = Path.GetFullPath(FileSystemRootPath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      var candidate = Path.GetFullPath(fullPath);
      return candidate.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }
  }
}
