using Fenrevel.RennoVex.Protocols.Runtime;
using Panel = Fenrevel.RennoVex.Network.FenrevelProtocol;
using Cloud = Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Xunit;

namespace Fenrevel.Tests;

public class ProtocolTests
{
    [Fact]
    public void PanelSignalIsReadBackWithEveryFieldAndItsRoute()
    {
        var time = new DateTime(2024, 5, 6, 7, 8, 9);
        var send = new TransmitBuffer<Panel.ProtocolMessage, Panel.RoutingInfo>(Panel.MessageTypes.Signal, 77);
        var signal = send.Message.Signal;
        signal.ObjectType = 0x02000001;
        signal.ObjectName = "Zone 3";
        signal.SignalType = 12;
        signal.SignalId = "S-1";
        signal.SignalName = "Fire";
        signal.SignalTime = time;
        signal.OffNormal = 1;
        signal.PanelAck = 1;
        send.Source = "/panel/1";
        send.Dest = "/*";
        send.Close();

        var receive = new ReceiveBuffer<Panel.ProtocolMessage, Panel.RoutingInfo>(send.Buffer);

        Assert.True(receive.Success());
        Assert.Equal(Panel.ProtocolMessage.ProtocolVersion, receive.MessageVersion);
        Assert.Equal(("/panel/1", "/*"), (receive.Source(), receive.Dest()));
        var m = receive.Message;
        Assert.Equal((Panel.MessageTypes.Signal, 77u), (m.MessageType, m.Tid));
        Assert.Equal((0x02000001u, "Zone 3", 12u, "S-1", "Fire", time, (byte)1, (byte)1, (byte)0),
            (m.Signal.ObjectType, m.Signal.ObjectName, m.Signal.SignalType, m.Signal.SignalId, m.Signal.SignalName,
             m.Signal.SignalTime, m.Signal.OffNormal, m.Signal.PanelAck, m.Signal.InWalkTest));
    }

    [Fact]
    public void SignalObjectNameLongerThanItsLengthPrefixHoldsIsNotWritten()
    {
        var send = new TransmitBuffer<Panel.ProtocolMessage, Panel.RoutingInfo>(Panel.MessageTypes.Signal, 78);
        send.Message.Signal.ObjectName = new string('x', 40000);
        send.Message.Signal.SignalName = "Fire";
        var written = true;

        ToFrom.To(send.Message, ref written);

        Assert.False(written);
    }

    [Fact]
    public void PanelMessageOfUnknownTypeIsNotRead()
    {
        var send = new TransmitBuffer<Panel.ProtocolMessage, Panel.RoutingInfo>(62, 1);
        send.Close();

        var receive = new ReceiveBuffer<Panel.ProtocolMessage, Panel.RoutingInfo>(send.Buffer);

        Assert.False(receive.Success());
        Assert.Null(receive.Message.Signal);
    }

    [Fact]
    public void CloudInformationResponseKeepsItsNestedLists()
    {
        var send = new TransmitBuffer<Cloud.ProtocolMessage, Cloud.RoutingInfo>(Cloud.ProtocolMessage.MessageTypeConstants.InformationMsgType, 5);
        send.Message.Token = "token";
        send.Message.Flags = Cloud.ProtocolMessage.FlagsConstants.Response;
        var information = send.Message.Information;
        information.MessageType = Cloud.InformationStruct.MessageTypeConstants.ResponseMessageType;
        information.Response.DataCreate(2, send.Buffer);
        for (var i = 0; i < 2; i++)
        {
            var data = information.Response.Data(i);
            data.ChildUri = "/panel/zone/" + i;
            data.Type = (uint)i + 10;
            data.Name = "Zone " + i;
            data.PropertyDataCreate(i + 1, send.Buffer);
            for (var j = 0; j <= i; j++)
            {
                var property = data.PropertyData(j);
                property.Key = $"k{i}{j}";
                property.Name = $"n{i}{j}";
                property.Data = $"d{i}{j}";
            }
        }

        send.Source = "/";
        send.Dest = "/cloud";
        send.Close();

        var receive = new ReceiveBuffer<Cloud.ProtocolMessage, Cloud.RoutingInfo>(send.Buffer);

        Assert.True(receive.Success());
        var m = receive.Message;
        Assert.Equal(("token", 5u, 1u), (m.Token, m.Tid, m.Flags));
        var response = m.Information.Response;
        Assert.Equal(2, response.DataLength());
        for (var i = 0; i < 2; i++)
        {
            var data = response.Data(i);
            Assert.Equal(("/panel/zone/" + i, (uint)i + 10, "Zone " + i, i + 1), (data.ChildUri, data.Type, data.Name, data.PropertyDataLength()));
            for (var j = 0; j <= i; j++)
            {
                var property = data.PropertyData(j);
                Assert.Equal(($"k{i}{j}", $"n{i}{j}", $"d{i}{j}"), (property.Key, property.Name, property.Data));
            }
        }
    }
}
