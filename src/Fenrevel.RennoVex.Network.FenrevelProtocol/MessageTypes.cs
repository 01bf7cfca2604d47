namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// ProtocolMessage.MessageType values, one for each payload that ProtocolMessage.CreateData
    /// builds (the MessageEnum of its struct). Command, Information and ObjectList carry their own
    /// MessageType, named by the MessageEnum of their payload structs.
    /// </summary>
    public static class MessageTypes
    {
        public const ushort Initial = InitialStruct.MessageEnum;
        public const ushort Final = FinalStruct.MessageEnum;
        public const ushort ObjectList = ObjectListStruct.MessageEnum;
        public const ushort RequestInformation = RequestInformationStruct.MessageEnum;
        public const ushort Information = InformationStruct.MessageEnum;
        public const ushort MultipleInformation = MultipleInformationResponseStruct.MessageEnum;
        public const ushort Signal = SignalStruct.MessageEnum;
        public const ushort SignalRequest = SignalRequestStruct.MessageEnum;
        public const ushort SignalResponse = SignalResponseStruct.MessageEnum;
        public const ushort SignalSetNormal = SignalSetNormalStruct.MessageEnum;
        public const ushort SignalClear = SignalClearStruct.MessageEnum;
        public const ushort Command = CommandStruct.MessageEnum;
        public const ushort CommandResponse = CommandResponseStruct.MessageEnum;
        public const ushort AsyncRemoteData = AsyncRemoteDataStruct.MessageEnum;
        public const ushort BlobRequest = BlobRequestStruct.MessageEnum;
        public const ushort BlobResponse = BlobResponseStruct.MessageEnum;
        public const ushort Heartbeat = HeartbeatStruct.MessageEnum;
        public const ushort RoutingState = RoutingStateStruct.MessageEnum;
        public const ushort ServerConfiguration = ServerConfigurationStruct.MessageEnum;
        public const ushort ServerConfigurationRequest = ServerConfigurationRequestStruct.MessageEnum;
        public const ushort ServerConfigurationResponse = ServerConfigurationResponseStruct.MessageEnum;
        public const ushort AudioServerConfiguration = AudioServerConfigurationStruct.MessageEnum;
        public const ushort AudioServerConfigurationRequest = AudioServerConfigurationRequestStruct.MessageEnum;
        public const ushort AudioServerConfigurationResponse = AudioServerConfigurationResponseStruct.MessageEnum;
        public const ushort VersionRequest = VersionRequestStruct.MessageEnum;
        public const ushort VersionResponse = VersionResponseStruct.MessageEnum;
        public const ushort MaintenanceRequest = MaintenanceRequestStruct.MessageEnum;
        public const ushort MaintenanceResponse = MaintenanceResponseStruct.MessageEnum;
        public const ushort DatabaseImportCommand = DatabaseImportCommandStruct.MessageEnum;
    }
}
