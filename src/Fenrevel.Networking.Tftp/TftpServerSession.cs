/*
 * Runs the server side of TFTP transfers with one remote endpoint as a state machine: the owner
 * passes each parsed packet to Dispatch and calls Service periodically to drive timeouts and
 * retransmissions. A read request asks the GetRequest handler for the file bytes, splits them into
 * a queue of blocks, and sends each block after the previous one is acknowledged. A write request
 * asks the PutRequest handler for a stream, acknowledges and writes each block in order, and
 * raises PutComplete after the final short block. Every outgoing packet goes out through the
 * SendData event, whose handler reports the result. After a transfer the session returns to
 * Initial for another request; failures move it to Error and raise the Error event.
 */
namespace Fenrevel.Networking.Tftp;

using Packets;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;

internal class TftpServerSession
{
    /// <summary>
    /// Restarted only after a successful send and not started until the first one, so Service sees
    /// no timeout before anything has been sent.
    /// </summary>
    private readonly Stopwatch _inactivityTimer = new();
    private readonly int _timeout;
    private readonly int _retries;

    private TftpServerSessionState _state;
    private string _fileName;
    /// <summary>
    /// Blocks still to be sent for a read; the head is the block awaiting acknowledgement, and it
    /// stays queued until its ack arrives.
    /// </summary>
    private Queue<DataPacket> _packets;
    /// <summary>
    /// Stream supplied by the PutRequest handler; owned by the session and disposed on completion
    /// or error.
    /// </summary>
    private Stream _putContent;
    /// <summary>
    /// Highest block written so far; 0 right after the write request, because the request itself is
    /// acknowledged with block 0.
    /// </summary>
    private ushort _lastReceivedDataBlock;
    /// <summary>
    /// Retransmissions left for the packet currently awaiting a reply; in Initial after a transfer
    /// it counts down idle time instead.
    /// </summary>
    private int _retriesRemaining;

    public TftpServerSession(
        IPEndPoint endPoint,
        int timeout,
        int retries)
    {
        IPEndPoint = endPoint;
        _timeout = timeout;
        _retries = retries;
    }

    /// <summary>
    /// The handler must send the bytes and set SendResult; a negative value puts the session in
    /// Error.
    /// </summary>
    public event EventHandler<TftpServerSessionSendDataEventArgs> SendData;

    public event EventHandler<TftpServerSessionPutRequestEventArgs> PutRequest;

    public event EventHandler<TftpServerSessionPutCompleteEventArgs> PutComplete;

    public event EventHandler<TftpServerSessionGetRequestEventArgs> GetRequest;

    public event EventHandler<string> Error;

    public IPEndPoint IPEndPoint { get; }

    /// <summary>
    /// Error counts as complete, so the owner can drop a session in either final state.
    /// </summary>
    public bool IsComplete => _state == TftpServerSessionState.Complete || _state == TftpServerSessionState.Error;

    public bool IsError => _state == TftpServerSessionState.Error;

    /// <summary>
    /// Routes the packet by current state; Error has no handler, so packets arriving after a
    /// failure are ignored.
    /// </summary>
    public void Dispatch(InboundPacket packet)
    {
        switch (_state)
        {
            case TftpServerSessionState.Initial:
                DispatchInitial(packet);
                break;

            case TftpServerSessionState.Sending:
                DispatchSending(packet);
                break;

            case TftpServerSessionState.Receiving:
                DispatchReceiving(packet);
                break;

            case TftpServerSessionState.Complete:
                DispatchComplete(packet);
                break;

            default:
                break;
        }
    }

    public void Service()
    {
        // The timer keeps running without a restart in Initial, so once the timeout has passed
        // every Service call counts down one.
        if (_inactivityTimer.ElapsedMilliseconds > _timeout)
        {
            switch (_state)
            {
                // After a transfer _retriesRemaining is 20, so 20 calls past the timeout count it
                // to zero and the next sets Complete. A new session starts at 0 but its timer is
                // not running, so this branch cannot fire before the first send.
                case TftpServerSessionState.Initial:
                    if (_retriesRemaining > 0)
                    {
                        _retriesRemaining--;
                    }
                    else
                    {
                        _state = TftpServerSessionState.Complete;
                    }

                    break;

                case TftpServerSessionState.Sending:
                    if (_retriesRemaining > 0)
                    {
                        _retriesRemaining--;
                        // The unacknowledged block is still at the head of the queue; SendPacket,
                        // unlike Send, keeps the retry count going down. With 3 retries a block is
                        // sent 4 times before the error.
                        var packet = _packets.Peek();
                        SendPacket(packet);
                    }
                    else
                    {
                        var packet = _packets.Peek();
                        SetErrorState($"Failed to receive Ack for DataBlock {packet.BlockNumber}");
                    }

                    break;

                case TftpServerSessionState.Receiving:
                    if (_retriesRemaining > 0)
                    {
                        _retriesRemaining--;
                        // Re-acknowledging the last good block asks the client to resend the next
                        // one.
                        SendPacket(new AckPacket(_lastReceivedDataBlock));
                    }
                    else
                    {
                        SetErrorState($"Failed to receive Data Block {_lastReceivedDataBlock + 1}");
                        _state = TftpServerSessionState.Error;
                    }

                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Splits content into 512-byte blocks numbered from 1. For 1000 bytes this gives block 1 with
    /// 512 bytes and block 2 with 488. For 1024 bytes, 1024 % 512 is 0, so an empty block 3 follows
    /// to mark the end. Empty content gives one empty block 1, so the queue is never empty.
    /// </summary>
    private static Queue<DataPacket> CreatePacketQueue(byte[] content)
    {
        var queue = new Queue<DataPacket>();
        ushort blockNumber = 1;

        for (var i = 0; i < content.Length; i += Common.DataPacketMaxLength)
        {
            var blockContent = new byte[Math.Min(content.Length - i, Common.DataPacketMaxLength)];
            Array.Copy(content, i, blockContent, 0, blockContent.Length);

            queue.Enqueue(new DataPacket(blockNumber, blockContent));
            blockNumber++;
        }

        if ((content.Length % Common.DataPacketMaxLength) == 0)
        {
            queue.Enqueue(new DataPacket(blockNumber, Array.Empty<byte>()));
        }

        return queue;
    }

    private void DispatchInitial(InboundPacket packet)
    {
        switch (packet.Opcode)
        {
            case Opcode.ReadRequest:
            {
                // The handler decides whether to serve the file; when it sets Result to true it
                // must also set Content, because the queue is built from Content.
                var args = new TftpServerSessionGetRequestEventArgs(IPEndPoint, packet.ReadRequest.FileName, packet.ReadRequest.Mode);
                GetRequest?.Invoke(this, args);

                if (args.Result)
                {
                    _fileName = packet.ReadRequest.FileName;
                    _packets = CreatePacketQueue(args.Content);

                    // Only the head block is sent now; later blocks go out as acks arrive in
                    // DispatchSending.
                    var dataPacket = _packets.Peek();
                    _state = TftpServerSessionState.Sending;
                    Send(dataPacket);
                }
                else
                {
                    // Error code 1 is sent on refusal, with the handler's message when it gave
                    // one.
                    SendPacket(new ErrorPacket(1, args.ErrorMessage ?? "File not found"));
                    _state = TftpServerSessionState.Complete;
                }
            }

            break;

            case Opcode.WriteRequest:
            {
                _fileName = packet.WriteRequest.FileName;
                var args = new TftpServerSessionPutRequestEventArgs(IPEndPoint, _fileName, packet.WriteRequest.Mode);
                PutRequest?.Invoke(this, args);

                // Both acceptance and a stream are required to receive data.
                if (args.Result && args.Content != null)
                {
                    _lastReceivedDataBlock = 0;
                    _putContent = args.Content;
                    _state = TftpServerSessionState.Receiving;
                    // Send resets the retry budget; the ack of block 0 tells the client to start
                    // sending block 1.
                    Send(new AckPacket(_lastReceivedDataBlock));
                }
                else
                {
                    // Drops any stream still held by the session before refusing the write.
                    PutContentDispose();
                    SendPacket(new ErrorPacket(0, args.ErrorMessage ?? "File not accepted"));
                    _state = TftpServerSessionState.Complete;
                }
            }

            break;

            // Stray data or acks, such as duplicates from a finished transfer, are ignored without
            // a reply.
            case Opcode.Data:
            case Opcode.Acknowledgement:
                break;

            default:
                SendPacket(new ErrorPacket(0, "Previous operation incomplete."));
                SetErrorState("Expected read or write request");
                break;
        }
    }

    /// <summary>
    /// Handles traffic while a read transfer is in progress.
    /// </summary>
    private void DispatchSending(InboundPacket packet)
    {
        switch (packet.Opcode)
        {
            // A repeated read request means the client has not seen the first block, so the
            // current head block is sent again.
            case Opcode.ReadRequest:
            {
                var dataPacket = _packets.Peek();
                Send(dataPacket);
            }

            break;

            case Opcode.Acknowledgement:
                // Acks for any other block, such as duplicates of an earlier one, are ignored;
                // Service retransmits if the right ack never arrives.
                if (packet.Ack.BlockNumber == _packets.Peek().BlockNumber)
                {
                    _packets.Dequeue();

                    if (_packets.Count > 0)
                    {
                        var dataPacket = _packets.Peek();
                        Send(dataPacket);
                    }
                    else
                    {
                        // Back to Initial so the same endpoint can start another transfer, with an
                        // idle count-down for Service.
                        _retriesRemaining = Common.IntersessionRetries;
                        _state = TftpServerSessionState.Initial;
                    }
                }

                break;

            default:
                SendPacket(new ErrorPacket(0, "Expected ack"));
                SetErrorState($"Expected ack, received {packet.Opcode}");
                break;
        }
    }

    /// <summary>
    /// Handles traffic while a write transfer is in progress.
    /// </summary>
    private void DispatchReceiving(InboundPacket packet)
    {
        // The cast wraps, so after block 65535 the next expected block is 0.
        var nextBlockNumber = (ushort)(_lastReceivedDataBlock + 1);

        switch (packet.Opcode)
        {
            // A repeated write request means the ack of the request was lost, so it is sent again.
            case Opcode.WriteRequest:
                Send(new AckPacket(_lastReceivedDataBlock));
                break;

            case Opcode.Data:
                // Blocks other than the next one, such as retransmitted earlier blocks, are
                // ignored and get no ack here.
                if (packet.Data.BlockNumber == nextBlockNumber)
                {
                    _lastReceivedDataBlock = packet.Data.BlockNumber;
                    Send(new AckPacket(_lastReceivedDataBlock));
                    // A failed ack send has already disposed the stream through SetErrorState, so
                    // writing must stop here.
                    if (IsError)
                    {
                        break;
                    }

                    _putContent.Write(packet.Data.Data, 0, packet.Data.Length);

                    if (packet.Data.IsLastPacket)
                    {
                        // The stream is rewound so the PutComplete handler reads from the start;
                        // the handler's stream must support seeking.
                        _putContent.Seek(0, SeekOrigin.Begin);
                        var args = new TftpServerSessionPutCompleteEventArgs(IPEndPoint, _fileName, _putContent);
                        PutComplete?.Invoke(this, args);
                        // The stream is disposed right after the handler returns, so the handler
                        // must finish with it during the call.
                        PutContentDispose();
                        _retriesRemaining = Common.IntersessionRetries;
                        _state = TftpServerSessionState.Initial;
                    }
                }

                break;

            default:
                SendPacket(new ErrorPacket(0, "Expected data"));
                SetErrorState($"Expected data, received {packet.Opcode}");
                break;
        }
    }

    /// <summary>
    /// Every packet after completion gets an error reply, and the state stays Complete.
    /// </summary>
    private void DispatchComplete(InboundPacket packet)
    {
        SendPacket(new ErrorPacket(0, "Previous operation has completed"));
    }

    /// <summary>
    /// Serializes the packet and hands it to the SendData handler; a failed send sets Error instead
    /// of restarting the inactivity timer.
    /// </summary>
    private void SendPacket(Packet packet)
    {
        var data = PacketSerializer.Serialize(packet);
        var args = new TftpServerSessionSendDataEventArgs(IPEndPoint, data);
        SendData?.Invoke(this, args);

        if (args.SendResult < 0)
        {
            SetErrorState("Failed to send packet");
        }
        else
        {
            _inactivityTimer.Restart();
        }
    }

    /// <summary>
    /// Used for a new packet: resets the retry budget before sending, unlike the retransmissions in
    /// Service.
    /// </summary>
    private void Send(Packet packet)
    {
        _retriesRemaining = _retries;
        SendPacket(packet);
    }

    /// <summary>
    /// The Error event is raised before the stream is disposed and the state changes, so handlers
    /// still see the previous state.
    /// </summary>
    private void SetErrorState(string reason)
    {
        Error?.Invoke(this, reason);
        PutContentDispose();
        _state = TftpServerSessionState.Error;
    }

    private void PutContentDispose()
    {
        _putContent?.Dispose();
        _putContent = null;
    }
}
