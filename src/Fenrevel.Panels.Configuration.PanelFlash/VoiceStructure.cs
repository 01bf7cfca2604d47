/*
 * Defines the voice audio data kept in panel flash. AudioPatterns is a headed record holding a
 * fixed array of AudioPattern entries. Each pattern has a priority, a fixed-width name, a command
 * count and a fixed array of AudioCommandWithParameters. All three classes serialize positionally
 * through Structure, so Serialize and Deserialize in each must keep the same field order and
 * widths. Init builds the fixed-size arrays, so a new AudioPatterns needs Init or Deserialize
 * before Serialize, which reads the array's Length.
 */
#pragma warning disable SA1503, SA1623, SA1649

using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public sealed class AudioCommandWithParameters : IFlashSerializable
    {
        private AudioCommand _command;
        private ushort _commandParameter1;
        private byte _commandParameter2;

        public AudioCommand Command
        {
            get { return _command; }

            set { _command = value; }
        }

        public ushort CommandParameter1
        {
            get { return _commandParameter1; }

            set { _commandParameter1 = value; }
        }

        public byte CommandParameter2
        {
            get { return _commandParameter2; }

            set { _commandParameter2 = value; }
        }

        #region IFlashSerializable Members

        public void Serialize(Stream stream)
        {
            // The command uses the byte width and the two parameters use ushort and byte, the same
            // widths Deserialize reads back.
            Structure.SerializeInt(stream, _command, typeof(byte));
            Structure.SerializeInt(stream, _commandParameter1, typeof(ushort));
            Structure.SerializeInt(stream, _commandParameter2, typeof(byte));
        }

        public void Deserialize(Stream stream)
        {
            _command = Structure.DeserializeInt<AudioCommand>(stream, typeof(byte));
            _commandParameter1 = Structure.DeserializeInt<ushort>(stream, typeof(ushort));
            _commandParameter2 = Structure.DeserializeInt<byte>(stream, typeof(byte));
        }

        #endregion

        #region IFlashSerializable Members

        public void Init() => Structure.InitFields(this);

        #endregion
    }

    public sealed class AudioPattern : IFlashSerializable
    {
        /// <summary>
        /// Serialize and Deserialize both pass this count for the command array, independently of
        /// CommandsCount.
        /// </summary>
        public static readonly int MaximumCommands = 50;
        /// <summary>
        /// Fixed width of the pattern name in the stream.
        /// </summary>
        public static readonly int StandardTextLength = 21;

        private byte _patternPriority;
        private string _name;
        private byte _commandsCount;
        private AudioCommandWithParameters[] _commands;

        public byte PatternPriority
        {
            get { return _patternPriority; }

            set { _patternPriority = value; }
        }

        public string Name
        {
            get { return _name; }

            set { _name = value; }
        }

        public byte CommandsCount
        {
            get { return _commandsCount; }

            set { _commandsCount = value; }
        }

        public AudioCommandWithParameters[] Commands
        {
            get { return _commands; }

            set { _commands = value; }
        }

        #region IFlashSerializable Members

        public void Serialize(Stream stream)
        {
            Structure.SerializeInt(stream, _patternPriority, typeof(byte));
            Structure.SerializeString(stream, _name, StandardTextLength);
            // The count is stored as its own byte and is not tied to the array length, which stays
            // at MaximumCommands.
            Structure.SerializeInt(stream, _commandsCount, typeof(byte));
            Structure.SerializeArray(stream, _commands, MaximumCommands);
        }

        public void Deserialize(Stream stream)
        {
            _patternPriority = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _name = Structure.DeserializeString(stream, StandardTextLength);
            _commandsCount = Structure.DeserializeInt<byte>(stream, typeof(byte));
            _commands = Structure.DeserializeArray<AudioCommandWithParameters>(stream, MaximumCommands);
        }

        #endregion

        #region IFlashSerializable Members

        public void Init()
        {
            Structure.InitFields(this);
            // Replaces whatever InitFields left in Commands with a fresh array of MaximumCommands
            // entries.
            Commands = Structure.NewArray<AudioCommandWithParameters>(MaximumCommands);
        }

        #endregion
    }

    public sealed class AudioPatterns : IFlashRecord, IFlashSerializable
    {
        public static readonly int MaximumSynthesizedTones = 14;
        public static readonly int MaximumMessageCount = 255;
        /// <summary>
        /// 255 messages plus 14 tones give 269 pattern slots.
        /// </summary>
        public static readonly int MaximumAudioPatterns = MaximumMessageCount + MaximumSynthesizedTones;

        private FlashHeader _header;
        private AudioPattern[] _audioPatterns;

        public FlashHeader Header
        {
            get { return _header; }

            set { _header = value; }
        }

        public AudioPattern[] AudioPattern
        {
            get { return _audioPatterns; }

            set { _audioPatterns = value; }
        }

        #region IFlashSerializable Members

        public void Serialize(Stream stream)
        {
            _header.Serialize(stream);
            // Serialize writes AudioPattern.Length entries, but Deserialize reads
            // MaximumAudioPatterns (269). The array must therefore hold exactly 269 entries for
            // the stream to read back, and Init gives it that length.
            Structure.SerializeArray(stream, _audioPatterns, AudioPattern.Length);
        }

        public void Deserialize(Stream stream)
        {
            // The header comes first in the stream, so it is created and read before the patterns.
            _header = new FlashHeader();
            _header.Deserialize(stream);
            _audioPatterns = Structure.DeserializeArray<AudioPattern>(stream, MaximumAudioPatterns);
        }

        #endregion

        #region IFlashSerializable Members

        public void Init()
        {
            Structure.InitFields(this);
            // Sized to MaximumAudioPatterns so Serialize writes the same count that Deserialize
            // reads.
            AudioPattern = Structure.NewArray<AudioPattern>(MaximumAudioPatterns);
        }

        #endregion
    }
}
