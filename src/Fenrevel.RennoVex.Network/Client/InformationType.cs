namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// The kind of an information reply: the value is the InformationStruct.MessageType on the wire
    /// (the MessageEnum of the body struct).
    /// </summary>
    public enum InformationType
    {
        Error = 11,
        Client = 14,
        Panel = 15,
        Module = 16,
        Vm1000Module = 17,
        Point = 18,
        Zone = 22,
        GuardianSensor = 23,
        BACnetGlobalData = 24,
        BACnetDeviceData = 25,
        BACnetNotificationClassData = 26,
        BACnetObjectData = 27,
        Audio = 29,
        RennoVexServer = 30,
        PropertyData = 31,
    }
}
