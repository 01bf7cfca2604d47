/*
 * Carries the decoded details of one object: its type and name, the kind of information and any
 * error, and optional string and property-data lists. It has one slot per object category, such as
 * panel, module, point, zone, BACnet, server, sensor or audio. ClientComms fills it from replies
 * and packs it for change requests, leaving StringProperties null when none arrive.
 */
using Fenrevel.RennoVex.StaticTypes;
using System;
using System.Collections.Generic;

namespace Fenrevel.RennoVex.Network.Client
{
    public sealed class Information
    {
        public ObjectTypeId Type { get; set; }
        public string Name { get; set; }

        public InformationType MessageType { get; set; }
        public InformationError Error { get; set; }

        public InformationPanel Panel { get; set; }
        public InformationModule Module { get; set; }
        public InformationVm1000Module Vm1000Module { get; set; }
        public InformationPoint Point { get; set; }
        public InformationZone Zone { get; set; }
        public InformationClient Client { get; set; }

        public InformationBACnetGlobal BACnetGlobal { get; set; }
        public InformationBACnetObject BACnetObject { get; set; }

        public InformationRennoVexServer RennoVexServer { get; set; }

        public InformationGuardianSensor GuardianSensor { get; set; }

        public InformationAudio Audio { get; set; }

        public List<InformationStringPropertyItem> StringProperties { get; set; }
        public List<InformationPropertyDataItem> PropertyDataItems { get; set; }
    }
}
