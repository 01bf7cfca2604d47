/*
 * TFTP write states; Writing is 0, so an unset value reads as Writing.
 */
namespace Fenrevel.Panels.Common.Tftp;

public enum TftpWriteMode
{
    Writing,
    Succeeded,
    Failed,
    LoginFailed
}
