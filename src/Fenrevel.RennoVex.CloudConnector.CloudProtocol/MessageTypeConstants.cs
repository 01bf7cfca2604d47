namespace Fenrevel.RennoVex.CloudConnector.CloudProtocol
{
    // The MessageType values of each envelope, named as the cloud connector writes them; each is
    // the MessageEnum of the payload struct that the envelope's CreateData builds for it.

    public partial class ProtocolMessage
    {
        public static class MessageTypeConstants
        {
            public const ushort MessageAckMsgType = MessageAckStruct.MessageEnum;
            public const ushort HeartbeatMsgType = HeartbeatStruct.MessageEnum;
            public const ushort RegistrationMsgType = RegistrationStruct.MessageEnum;
            public const ushort PanelDefinitionsMsgType = PanelDefinitionsStruct.MessageEnum;
            public const ushort SignalMsgType = SignalStruct.MessageEnum;
            public const ushort SignalSetNormalMsgType = SignalSetNormalStruct.MessageEnum;
            public const ushort SignalClearMsgType = SignalClearStruct.MessageEnum;
            public const ushort SignalCurrentStatusMsgType = SignalCurrentStatusStruct.MessageEnum;
            public const ushort InformationMsgType = InformationStruct.MessageEnum;
            public const ushort CommandMsgType = CommandStruct.MessageEnum;
            public const ushort BlobMsgType = BlobStruct.MessageEnum;
            public const ushort MessageSegmentMsgType = MessageSegmentStruct.MessageEnum;
            public const ushort BlobCancelMsgType = BlobCancelRequestStruct.MessageEnum;
        }

        /// <summary>
        /// Flags bits (Fenrevel.RennoVex.CloudConnector MessageFlags): a response goes out at once, anything else waits in its
        /// queue for the reply with its tid. A message acknowledgement (Noop) answers the message
        /// it names, and a published signal is answered by none, so both carry the response bit:
        /// without it a segmented blob stops at its first segment and the first signal holds the
        /// telemetry queue until it fails.
        /// </summary>
        public static class FlagsConstants
        {
            public const uint Noop = Response;
            public const uint Response = 1;
            public const uint Publish = Response;
        }
    }

    public partial class RegistrationStruct
    {
        public static class MessageTypeConstants
        {
            public const ushort RequestMessageType = RegistrationRequestStruct.MessageEnum;
            public const ushort ResponseMessageType = RegistrationResponseStruct.MessageEnum;
        }
    }

    public partial class RegistrationResponseStruct
    {
        /// <summary>
        /// Result values: 0 is success (what the connector checks for).
        /// </summary>
        public static class RegistrationResponseEnum
        {
            public const uint SuccessRespEnum = 0;
            public const uint FailureRespEnum = 1;
        }
    }

    public partial class SignalCurrentStatusStruct
    {
        public static class MessageTypeConstants
        {
            public const ushort RequestMessageType = SignalCurrentStatusRequestStruct.MessageEnum;
            public const ushort StartMessageType = SignalCurrentStatusStartStruct.MessageEnum;
            public const ushort EndMessageType = SignalCurrentStatusEndStruct.MessageEnum;
        }
    }

    public partial class InformationStruct
    {
        public static class MessageTypeConstants
        {
            public const ushort RequestMessageType = InformationRequestStruct.MessageEnum;
            public const ushort ResponseMessageType = InformationResponseStruct.MessageEnum;
        }
    }

    public partial class CommandStruct
    {
        public static class MessageTypeConstants
        {
            public const ushort ResponseMessageType = CommandResponseStruct.MessageEnum;
            public const ushort SilenceMessageType = CommandSilenceStruct.MessageEnum;
            public const ushort ResetMessageType = CommandResetStruct.MessageEnum;
            public const ushort DrillMessageType = CommandDrillStruct.MessageEnum;
            public const ushort DisableMessageType = CommandDisableStruct.MessageEnum;
            public const ushort ActivateMessageType = CommandActivateStruct.MessageEnum;
            public const ushort AckMessageType = CommandAckStruct.MessageEnum;
            public const ushort BroadcastInformationMessageType = CommandBroadcastInformation.MessageEnum;
        }
    }

    public partial class BlobStruct
    {
        public static class MessageTypeConstants
        {
            public const ushort RequestMessageType = BlobRequestStruct.MessageEnum;
            public const ushort ResponseMessageType = BlobResponseStruct.MessageEnum;
            public const ushort AckMessageType = BlobAckStruct.MessageEnum;
            public const ushort ReqStatusMessageType = BlobRequestStatusStruct.MessageEnum;
            public const ushort VersionTokenMessageType = BlobAsyncVersionTokenStruct.MessageEnum;
        }
    }
}
