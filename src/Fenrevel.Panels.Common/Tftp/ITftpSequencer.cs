/*
 * Reports whether TFTP is running, holds a Uri, and starts database fetches.
 */
namespace Fenrevel.Panels.Common.Tftp;

public interface ITftpSequencer
{
    bool RunningTftp { get; }
    string Uri { get; set; }
    void DbFetchInternal(bool fullDb);
}
