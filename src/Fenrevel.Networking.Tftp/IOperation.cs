namespace Fenrevel.Networking.Tftp;

using System;
using System.Threading;

/// <summary>
/// Interface for operations performed by a TFTP client.
/// </summary>
public interface IOperation : IDisposable
{
    /// <summary>
    /// Gets or sets the block number to start the data transfer on first request.
    /// </summary>
    ushort FirstBlock { get; set; }

    /// <summary>
    /// Gets a values indicating wether the operation is complete.
    /// </summary>
    bool Complete { get; }

    /// <summary>
    /// Gets a value indicating wether the operation was succesful.
    /// </summary>
    bool Success { get; }

    /// <summary>
    /// Gets the number of bytes transferred as part of this operation.
    /// </summary>
    int BytesTransferred { get; }

    /// <summary>
    /// Gets the binary data downloaded to the client as part of the operation (get only).
    /// </summary>
    byte[] Content { get; }

    /// <summary>
    /// Gets the error message received from the server in case of an error operation.
    /// </summary>
    string ErrorMessage { get; }

    /// <summary>
    /// Gets the number of retries used on the last transfer (for diagnostics only).
    /// </summary>
    int DiagnosticsRetriesUsed { get; }

    /// <summary>
    /// Gets the log of information sent and received by the client (for diagnostics only).
    /// </summary>
    string[] DiagnosticsLog { get; }

    /// <summary>
    /// Gets or sets the timeout value, in milliseconds, to wait on any operation.
    /// </summary>
    int Timeout { get; set; }

    /// <summary>
    /// Gets or sets the retry count.
    /// </summary>
    int Retries { get; set; }

    /// <summary>
    /// Executes the current operation.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <returns>True on success, false otherwise.</returns>
    bool Execute(CancellationToken token = default);

    /// <summary>
    /// Services the operation.
    /// </summary>
    /// <remarks>
    /// This method may be called from within the polling loop in an application to allow the stack 
    /// commnuicate with the server-side (this is mostly intended for user interface purpose to allow 
    /// the GUI to repaint itself while the client stack is waiting for the next blocking call to return).
    /// </remarks>
    void Service();
}
