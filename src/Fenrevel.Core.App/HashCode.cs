namespace Fenrevel
{
    /// <summary>
    /// Builds a hash of several values, the same in every process (each value hashed by its text):
    /// <c>HashCode.Start.Hash(a).Hash(b)</c>. In namespace Fenrevel, so that it is not ambiguous with System.HashCode.
    /// </summary>
    public readonly struct HashCode
    {
        private readonly int _value;

        private HashCode(int value)
        {
            _value = value;
        }

        public static HashCode Start { get; } = new HashCode(17);

        public HashCode Hash<T>(T value) => new HashCode(unchecked(_value * 31 + (value?.ToString() ?? string.Empty).GetDeterministicHashCode()));

        public override int GetHashCode() => _value;

        public override bool Equals(object obj) => obj is HashCode other && other._value == _value;
    }
}
