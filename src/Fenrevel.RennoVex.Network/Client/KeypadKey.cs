namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// A remote panel key, valued as RemoteKeypressCommandStruct.KeyPressEnum.
    /// </summary>
    public enum KeypadKey
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Enter = 10,
        Escape = 11,
        Silence = 12,
        Drill = 13,
        Reset = 14,
        Acknowledge = 15,
        Up = 16,
        Left = 17,
        Right = 18,
        Down = 19,
    }
}
