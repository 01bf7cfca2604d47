/*
 * Talks to a hardware monitor board over a serial port using newline-terminated text messages and
 * reports changes to an optional IHardwareMonitorInterface. A StateMachine<State> gets one handler
 * per state, and each handler picks the next state by assigning _stateMachine.State. Init opens
 * the port and sends "W". Idle sends "W" when supervision is due and "R" when a poll is due. The
 * two wait states parse the reply or move to Error after the command timeout, and Error closes the
 * port, flags MonitorCommTrouble and returns to Init. The serial event appends incoming text to a
 * buffer under a lock, and ReadMessage splits it. Unless the hardware is limited, a FanMonitor is
 * created and a background task copies its flags into the trouble properties.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.RennoVex.Util;
namespace Fenrevel.RennoVex.HardwareMonitoring;

/// <summary>
/// RennoVex software running in the Windows side monitors for hardware condition changes and commands hardware changes.
/// </summary>
public sealed class HardwareMonitor : IDisposable
{
    /// <summary>
    /// Port information as assigned by the embedded system running in the hardware monitor (the setting FenrevelHardwareMonitorPort names another).
    /// </summary>
    private static string PortName => Environment.GetEnvironmentVariable("FenrevelHardwareMonitorPort") ?? "COM4";

    /// <summary>
    /// Time we will wait for a supervision message response.
    /// </summary>
    private readonly TimeSpan _supervisionTimeoutPeriod = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Time we will wait for a poll message response.
    /// </summary>
    private readonly TimeSpan _pollTimeoutPeriod = TimeSpan.FromSeconds(1);

    /// <summary>
    /// Overall time we will wait for a command (write and read) response.
    /// </summary>
    private readonly TimeSpan _commandTimeoutPeriod = TimeSpan.FromSeconds(4);

    /// <summary>
    /// Holds the current State; the handlers registered in the constructor change it by assignment.
    /// </summary>
    private readonly StateMachine<State> _stateMachine;
    private readonly IHardwareMonitorInterface? _interface;
    private readonly FanMonitor? _fanMonitor;
    private readonly SerialPort _port;
    private readonly Stopwatch _supervisionTimer = new Stopwatch();
    private readonly Stopwatch _pollTimer = new Stopwatch();
    private readonly Stopwatch _commandTimer = new Stopwatch();
    /// <summary>
    /// Cancelled first in Dispose, which ends the Servicer loop and its pending delay.
    /// </summary>
    private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
    private readonly Task? _servicer;
    /// <summary>
    /// Guards _readBuffer, which the serial event thread appends to while the state handlers take
    /// messages from it.
    /// </summary>
    private readonly object _lock = new object();

    private bool _monitorCommTrouble;
    private bool _motherboardCommTrouble;
    private bool _fan1Trouble;
    private bool _fan2Trouble;
    private bool _fan3Trouble;
    /// <summary>
    /// ReadMessage replaces this with a new builder holding only the text after the first newline.
    /// </summary>
    private StringBuilder _readBuffer = new StringBuilder();
    /// <summary>
    /// The inputs start as Normal, the enum default, so a first report of Normal raises no
    /// callback.
    /// </summary>
    private InputState _in1State;
    private InputState _in2State;
    private InputState _in3State;
    private InputState _in4State;
    private bool _out1State;

    /// <summary>
    /// Monitor hardware.
    /// </summary>
    /// <param name="iface">Ignore if null.</param>
    public HardwareMonitor(IHardwareMonitorInterface? iface, bool isLimitedUlHardware)
    {
        _interface = iface;
        IsLimitedUlHardware = isLimitedUlHardware;

        // Uses 115200 baud, 8 data bits, no parity and one stop bit; the 100 ms timeouts bound
        // each write, and SendCommand swallows a write timeout.
        _port = new SerialPort(PortName, 115200, Parity.None, 8, StopBits.One)
        {
            ReadTimeout = 100,
            WriteTimeout = 100,
        };
        // SerialPort raises this event on a secondary thread, which is why the buffer is shared
        // under _lock.
        _port.DataReceived += SerialDataReceived;

        // Each state is registered with a handler for remaining in that state; the handler itself
        // performs any transition.
        _stateMachine = new StateMachine<State>(State.Init);
        _stateMachine.Add(State.Init, State.Init, InitToInit);
        _stateMachine.Add(State.Idle, State.Idle, IdleToIdle);
        _stateMachine.Add(State.WaitSupervision, State.WaitSupervision, WaitSupToWaitSup);
        _stateMachine.Add(State.WaitRead, State.WaitRead, WaitReadToWaitRead);
        _stateMachine.Add(State.Error, State.Error, ErrorToError);

        // Limited hardware gets no fan monitor and no servicer, and IdleToIdle skips input polls,
        // so only supervision runs.
        if (!IsLimitedUlHardware)
        {
            _fanMonitor = new FanMonitor();
            _servicer = Task.Run(Servicer);
        }
    }

    private bool IsLimitedUlHardware { get; }

    public void Dispose()
    {
        // Cancel must come before waiting on _servicer, otherwise its loop never ends and Wait
        // blocks.
        _tokenSource.Cancel();
        _stateMachine.Dispose();
        _servicer?.Wait();
        _servicer?.Dispose();
        _fanMonitor?.Dispose();
        // Any exception from Close is swallowed so that the port is still disposed.
        try
        {
            _port.Close();
        }
        catch
        {
            // Do nothing.
        }

        _port.Dispose();
    }

    public bool MonitorCommTrouble
    {
        get => _monitorCommTrouble;
        private set
        {
            // A callback fires only when the value changes, so repeated assignments from the
            // polling paths stay silent.
            if (_monitorCommTrouble != value)
            {
                _monitorCommTrouble = value;
                _interface?.OnTrouble(TroubleCondition.MonitorCommTrouble, _monitorCommTrouble);
            }
        }
    }

    public bool MotherboardCommTrouble
    {
        get => _motherboardCommTrouble;
        private set
        {
            if (_motherboardCommTrouble != value)
            {
                _motherboardCommTrouble = value;
                _interface?.OnTrouble(TroubleCondition.MotherboardCommTrouble, _motherboardCommTrouble);
            }
        }
    }

    public bool Fan1Trouble
    {
        get => _fan1Trouble;
        private set
        {
            if (_fan1Trouble != value)
            {
                _fan1Trouble = value;
                _interface?.OnTrouble(TroubleCondition.Fan1Trouble, _fan1Trouble);
            }
        }
    }

    public bool Fan2Trouble
    {
        get => _fan2Trouble;
        private set
        {
            if (_fan2Trouble != value)
            {
                _fan2Trouble = value;
                _interface?.OnTrouble(TroubleCondition.Fan2Trouble, _fan2Trouble);
            }
        }
    }

    public bool Fan3Trouble
    {
        get => _fan3Trouble;
        private set
        {
            if (_fan3Trouble != value)
            {
                _fan3Trouble = value;
                _interface?.OnTrouble(TroubleCondition.Fan3Trouble, _fan3Trouble);
            }
        }
    }

    public InputState In1State
    {
        get => _in1State;
        private set
        {
            // Each change produces two callbacks: first the old state with off-normal forced false
            // to clear it, then the new state, marked off-normal unless it is Normal. Example:
            // going from Normal to Short gives (1, Normal, false) and then (1, Short, true).
            if (_in1State != value)
            {
                _interface?.OnInputStateChange(1, _in1State, false);
                _in1State = value;
                _interface?.OnInputStateChange(1, _in1State, (_in1State != InputState.Normal));
            }
        }
    }

    public InputState In2State
    {
        get => _in2State;
        private set
        {
            if (_in2State != value)
            {
                _interface?.OnInputStateChange(2, _in2State, false);
                _in2State = value;
                _interface?.OnInputStateChange(2, _in2State, (_in2State != InputState.Normal));
            }
        }
    }

    public InputState In3State
    {
        get => _in3State;
        private set
        {
            if (_in3State != value)
            {
                _interface?.OnInputStateChange(3, _in3State, false);
                _in3State = value;
                _interface?.OnInputStateChange(3, _in3State, (_in3State != InputState.Normal));
            }
        }
    }

    public InputState In4State
    {
        get => _in4State;
        private set
        {
            if (_in4State != value)
            {
                _interface?.OnInputStateChange(4, _in4State, false);
                _in4State = value;
                _interface?.OnInputStateChange(4, _in4State, (_in4State != InputState.Normal));
            }
        }
    }

    public bool Out1State
    {
        get => _out1State;
        private set
        {
            if (_out1State != value)
            {
                _out1State = value;
                _interface?.OnOutputStateChange(1, _out1State);
            }
        }
    }

    private void SerialDataReceived(object sender, SerialDataReceivedEventArgs eventArgs)
    {
        lock (_lock)
        {
            try
            {
                // Skips the read once the state machine has closed the port; exceptions from a
                // close that races this read are dropped.
                if (_port.IsOpen)
                {
                    _readBuffer.Append(_port.ReadExisting());
                }
            }
            catch (InvalidOperationException)
            {
                // The port was closed by the state machine thread; ignore.
            }
            catch (System.IO.IOException)
            {
                // Ignore.
            }
        }
    }

    private async Task Servicer()
    {
        while (!_tokenSource.Token.IsCancellationRequested)
        {
            // The fan monitor is non-null here because the servicer starts only when it exists;
            // because the setters report only changes, copying every 50 ms raises callbacks only
            // on transitions.
            MotherboardCommTrouble = _fanMonitor!.CommunicationTrouble;
            Fan1Trouble = _fanMonitor.Fan1Trouble;
            Fan2Trouble = _fanMonitor.Fan2Trouble;
            Fan3Trouble = _fanMonitor.Fan3Trouble;
            // WhenAny completes without throwing when the delay is cancelled, so Dispose ends the
            // loop without an exception.
            await Task.WhenAny(Task.Delay(50, _tokenSource.Token));
        }
    }

    private void InitToInit()
    {
        try
        {
            _port.Open();
        }
        catch (UnauthorizedAccessException)
        {
            // Ignore.
        }
        catch (System.IO.IOException)
        {
            // Ignore.
        }
        catch (InvalidOperationException)
        {
            // Ignore.
        }

        // A failed open goes to Error, which closes the port, flags trouble and returns to Init
        // for another attempt.
        if (_port.IsOpen)
        {
            SendCommand("W");
            _stateMachine.State = State.WaitSupervision;
        }
        else
        {
            _stateMachine.State = State.Error;
        }

        // Restarting every timer after SendCommand gives the first wait the full command timeout
        // and postpones the first poll; stale input is discarded.
        _supervisionTimer.Restart();
        _pollTimer.Restart();
        _commandTimer.Restart();
        _readBuffer.Clear();
    }

    private void IdleToIdle()
    {
        // Supervision takes precedence over polling when both are due.
        if (_supervisionTimer.Elapsed > _supervisionTimeoutPeriod)
        {
            if (_port.IsOpen)
            {
                SendCommand("W");
            }

            // Moves to WaitSupervision even if the port is closed; that handler then sends it to
            // Error.
            _stateMachine.State = State.WaitSupervision;
        }
        else if (_pollTimer.Elapsed > _pollTimeoutPeriod)
        {
            // On limited hardware the poll timer keeps running, but no "R" is sent and the state
            // stays Idle.
            if (!IsLimitedUlHardware)
            {
                if (_port.IsOpen)
                {
                    SendCommand("R");
                }

                _stateMachine.State = State.WaitRead;
            }
        }
    }

    private void WaitSupToWaitSup()
    {
        if (!_port.IsOpen)
        {
            _stateMachine.State = State.Error;
            return;
        }

        // Drains every complete message and ignores those not starting with 'W'; each message
        // contains at least "\n", so message[0] always exists.
        bool messageReceived = false;
        string? message = ReadMessage();
        while (message != null)
        {
            if (message[0] == 'W')
            {
                messageReceived = true;
                MonitorCommTrouble = false;
                _stateMachine.State = State.Idle;
                _supervisionTimer.Restart();
            }

            message = ReadMessage();
        }

        if (!messageReceived)
        {
            // SendCommand restarted _commandTimer, so Error follows once 4 seconds pass after the
            // last "W" with no reply.
            if (_commandTimer.Elapsed > _commandTimeoutPeriod)
            {
                _stateMachine.State = State.Error;
            }
        }
    }

    private void WaitReadToWaitRead()
    {
        if (!_port.IsOpen)
        {
            _stateMachine.State = State.Error;
            return;
        }

        bool messageReceived = false;
        string? message = ReadMessage();
        while (message != null)
        {
            // A reply needs more than 10 characters: characters 1 to 4 give inputs 1 to 4, and
            // character 5 gives the output. Example: a reply starting "R01201" gives Normal, Open,
            // Short, Normal and output on.
            if (message[0] == 'R' && message.Length > 10)
            {
                messageReceived = true;
                MonitorCommTrouble = false;
                In1State = CharToInputState(message[1]);
                In2State = CharToInputState(message[2]);
                In3State = CharToInputState(message[3]);
                In4State = CharToInputState(message[4]);
                Out1State = CharToBool(message[5]);
                _stateMachine.State = State.Idle;
                _pollTimer.Restart();
            }

            message = ReadMessage();
        }

        if (!messageReceived)
        {
            if (_commandTimer.Elapsed > _commandTimeoutPeriod)
            {
                _stateMachine.State = State.Error;
            }
        }
    }

    private void ErrorToError()
    {
        // Flags trouble each time through; the setter reports only the first, and Init reopens the
        // port on the next step.
        _port.Close();
        MonitorCommTrouble = true;
        _stateMachine.State = State.Init;
    }

    private void SendCommand(string value)
    {
        try
        {
            // The timer restarts before the write, so the wait states time out from the moment of
            // sending even if the write itself times out.
            _commandTimer.Restart();
            _port.Write(value + "\r\n");
        }
        catch (TimeoutException)
        {
            // Do nothing.
        }
    }

    private string? ReadMessage()
    {
        lock (_lock)
        {
            string? message = _readBuffer.ToString();
            // Example: a buffer of "W\r\nR0" returns "W\r\n" and keeps "R0" for the next call; a
            // buffer with no newline returns null and is left intact.
            int termIndex = message.IndexOf("\n", StringComparison.InvariantCulture);
            if (termIndex >= 0)
            {
                _readBuffer = new StringBuilder(message.Substring(termIndex + 1));
                message = message.Substring(0, termIndex + 1);
            }
            else
            {
                message = null;
            }

            return message;
        }
    }

    /// <summary>
    /// Any character other than '0' or '2', including unexpected ones, maps to Open.
    /// </summary>
    private static InputState CharToInputState(char value)
    {
        return value switch
        {
            '0' => InputState.Normal,
            '2' => InputState.Short,
            _ => InputState.Open,
        };
    }

    // ReSharper disable once SimplifyConditionalTernaryExpression
    private static bool CharToBool(char value) => (value == '1') ? true : false;
}
