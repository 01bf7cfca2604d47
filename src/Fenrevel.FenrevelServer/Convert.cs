/*
 * Copies the readable contents of an Information message into a property collection, and ignores
 * every other message type. Converted device properties are added first, each as key, name and
 * display value, followed by each string data item in the message.
 */
using Fenrevel.RennoVex.CloudConnector;
using Fenrevel.RennoVex.ClientProtocol;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Fenrevel.FenrevelServer;

internal static class Convert
{
    public static void RennoVexInfoCloudInfoConvert(ReceiveBuffer<ProtocolMessage, RoutingInfo> message, InformationPropertyData propertyData)
    {
        if (message.Message.MessageType != MessageTypes.Information)
        {
            return;
        }
        // The first character is dropped, the rest is split on '/', and the second segment is
        // taken, so "/site/net/dev" gives "net"; a source with fewer segments throws.
        string[] array = message.Source().Substring(1).Split('/');
        string networkName = array[1];
        List<Tuple<string, IDeviceProperty>>? list = PropertyInfoConvert.Convert(networkName, message);
        if (list != null)
        {
            foreach (Tuple<string, IDeviceProperty> item in list)
            {
                propertyData.Add(item.Item1, item.Item2.Name, item.Item2.DisplayValue);
            }
        }
        InformationStruct information = message!.Message!.Information!;
        for (int i = 0; i < information.StringDataLength(); i++)
        {
            StringDataItemStruct stringDataItemStruct = information.StringData(i);
            // Each key is "StringData", the item's property id, a colon and its data type.
            propertyData.Add(string.Format(CultureInfo.InvariantCulture, "StringData{0}:{1}", stringDataItemStruct.PropertyID, (object)stringDataItemStruct.DataType), stringDataItemStruct.ItemName, stringDataItemStruct.ItemValue);
        }
    }
}
