/*
 * Converts between a byte stream of panel flash records and a sequence of IFlashRecord objects, in
 * both directions. Each record starts with a FlashHeader whose DataType picks the layout and whose
 * Length counts the whole record, header included. ReadStructures peeks each header, dispatches on
 * its type and lazily yields one object per record. WriteStructures writes each record's bytes,
 * then rewrites two length bytes at offset 2 of that record. Both methods take the panel
 * generation from the SoftwareAndVersion record and switch several types between Gen1 layouts (Up
 * when reading, Down when writing) and the default ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenrevel.Panels.Configuration.PanelFlash.Gen1;
using Zone = Fenrevel.Panels.Configuration.PanelFlash.Zone;
using ZoneData = Fenrevel.Panels.Configuration.PanelFlash.ZoneData;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Provides methods to read and write panel flash binary structures.
    /// </summary>
    static class FlashSerializer
    {
        /// <summary>
        /// Deserializes a stream of binary bytes into a list of <see cref="IFlashRecord"/>.
        /// </summary>
        /// <param name="stream">A stream of raw bytes to read.</param>
        /// <returns>A sequence of flash records read from the stream.</returns>
        /// <exception cref="InvalidOperationException">Input data is corrupt or invalid.</exception>
        public static IEnumerable<IFlashRecord> ReadStructures(this Stream stream)
        {
            // Runs as an iterator, so nothing is read until the caller enumerates. Each MoveNext
            // reads just enough to yield the next record, and exceptions surface during
            // enumeration, so nothing else should move the stream's position between items. The
            // flag starts false, but the SoftwareAndVersion case always sets it before any other
            // record is handled, because the first-record check below ends the sequence otherwise.
            bool isGen2Panel = false;

            // True until we read a header, memorize if panel is gen 1 or gen 2
            bool first = true;

            // Reads records back to back until the end of the stream. The stream must support
            // Position, Length and Seek, and each record's own bytes decide where the next one
            // starts.
            while (stream.Position < stream.Length)
            {
                // Peek header
                var last = stream.Position;
                // Reads the header, and the rewind on the next line puts the position back at the
                // record start, so every case below reads its record from the first header byte.
                var header = stream.ReadStruct<FlashHeader>();
                stream.Seek(last, SeekOrigin.Begin);

                // Only a SoftwareAndVersion record may come first, because it fixes the generation
                // used by later cases. Any other first type ends the sequence with nothing yielded
                // rather than throwing, and an empty stream also yields nothing.
                if (first && header.DataType != FlashDataType.SoftwareAndVersion)
                {
                    // We don't know if gen 1 or gen 2, break out and try again
                    yield break;
                }

                first = false;

                // Each case must consume exactly the record's bytes, because the next header is
                // peeked from wherever the case leaves the position.
                switch (header.DataType)
                {
                    case FlashDataType.Erased:
                        break;

                    case FlashDataType.SoftwareAndVersion:
                        var softwareAndVersion = stream.ReadStruct<SoftwareAndVersion>();
                        // Sets the generation for every record that follows, by looking up the
                        // panel model from the application name carried in this record.
                        isGen2Panel = PanelModels.Get(softwareAndVersion.ApplicationName).IsGen2();

                        yield return softwareAndVersion;
                        break;

                    case FlashDataType.Ethernet:
                        yield return stream.ReadStruct<EthernetId>();
                        break;

                    case FlashDataType.EmailAccount:
                        yield return stream.ReadStruct<Email>();
                        break;

                    case FlashDataType.SystemOptions:

                        // On gen 1 panels this record is read in the Gen1 layout and passed
                        // through Up before being yielded. WriteStructures reverses this by
                        // casting to the default type and calling Down. The power supply, dialer,
                        // IP dialer, Drv50, Led16 and Rly5 cases below repeat the same pattern.
                        if (isGen2Panel)
                            yield return stream.ReadStruct<SystemOptions>();
                        else
                            yield return stream.ReadStruct<Gen1.SystemOptions>().Up();

                        break;

                    case FlashDataType.UserProfile:
                        // Counts the profiles that fit after the header, and integer division
                        // drops any leftover bytes. For example, a Length equal to one header size
                        // plus three profile sizes gives 3.
                        var size = RecordCount((header.Length - StructureSizes.FlashHeader) / StructureSizes.UserProfile);

                        // Object initializers assign in the order written, so the header is read
                        // before the profiles, and ToArray forces every profile read before the
                        // object is yielded. Swapping the two assignments would misread the
                        // record.
                        yield return new UserProfiles
                        {
                            Header = stream.ReadStruct<FlashHeader>(),
                            Profiles = Enumerable.Range(0, size).Select(_ => stream.ReadStruct<UserProfile>()).ToArray()
                        };
                        break;

                    case FlashDataType.Zone:
                        if (isGen2Panel)
                        {
                            // Unlike the counted cases, this one stores the peeked header and
                            // calls ReadStructList with FlashHeader as its first type argument and
                            // the full record Length. The Gen1 branch reads Gen1 zone data and
                            // converts the whole Zone with Up.
                            yield return new Zone
                            {
                                Header = header,
                                ZoneData = stream.ReadStructList<FlashHeader, ZoneData>(header.Length).ToArray()
                            };
                        }
                        else
                        {
                            yield return new Gen1.Zone
                            {
                                Header = header,
                                ZoneData = stream.ReadStructList<FlashHeader, Gen1.ZoneData>(header.Length).ToArray()
                            }.Up();
                        }
                        break;

                    case FlashDataType.JobDetails:
                        yield return stream.ReadStruct<JobDetails>();
                        break;

                    case FlashDataType.ZoneAssignmentPool:
                        // The pool is read as a list of ushort values sized from the record
                        // Length, with the peeked header kept as is.
                        yield return new ZoneAssignmentPool()
                        {
                            Header = header,
                            ZonePools = stream.ReadValueList<FlashHeader, ushort>(header.Length).ToArray()
                        };
                        break;

                    case FlashDataType.Keypad:
                        yield return stream.ReadStruct<Keypad>();
                        break;

                    case FlashDataType.PowerSupply:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<PowerSupply>();
                        else
                            yield return stream.ReadStruct<Gen1.PowerSupply>().Up();

                        break;

                    case FlashDataType.Pfc6006Smp:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Pfc6006SmpPowerSupply>();
                        else
                            yield return stream.ReadStruct<Gen1.Pfc6006SmpPowerSupply>().Up();

                        break;

                    case FlashDataType.Pfc6500PowerSupply:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Pfc6500PowerSupply>();
                        else
                            yield return stream.ReadStruct<Gen1.Pfc6500PowerSupply>().Up();

                        break;

                    case FlashDataType.Psn1000PowerSupply:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Psn1000PowerSupply>();
                        else
                            yield return stream.ReadStruct<Gen1.Psn1000PowerSupply>().Up();

                        break;

                    case FlashDataType.Pfc4064Conv:
                        // Types that have no Gen1 layout are read the same way for both
                        // generations.
                        yield return stream.ReadStruct<Pfc4064ConvPowerSupply>();
                        break;

                    case FlashDataType.Idc6Conv:
                        yield return stream.ReadStruct<Idc6ConvExpanderCard>();
                        break;

                    case FlashDataType.ProgrammableBoardRelay:
                        yield return stream.ReadStruct<OnBoardProgrammableRelays>();
                        break;

                    case FlashDataType.SlcLoop:
                    case FlashDataType.Gen2SlcLoop:

                        // Only the SlcLoop type on a gen 1 panel uses the Gen1 point layout.
                        // Gen2SlcLoop, and SlcLoop on a gen 2 panel, both use the default
                        // PointData.
                        if (header.DataType == FlashDataType.SlcLoop && !isGen2Panel)
                        {
                            // These records start with a PDeviceFlashHeader, so that size is
                            // subtracted rather than the FlashHeader size. For example, a Length
                            // of the device header plus ten Gen1 point sizes reads ten points.
                            var pointDataSize = RecordCount((header.Length - StructureSizes.PDeviceFlashHeader) / StructureSizes.Gen1PointData);

                            yield return new Gen1.SlcLoop
                            {
                                DeviceHeader = stream.ReadStruct<PDeviceFlashHeader>(),
                                Points = Enumerable.Range(0, pointDataSize).Select(_ => stream.ReadStruct<Gen1.PointData>()).ToArray()
                            }.Up();
                        }
                        else
                        {
                            // Same count as the Gen1 branch but divided by the default point size,
                            // so the same Length can give a different number of points here.
                            var pointDataSize = RecordCount((header.Length - StructureSizes.PDeviceFlashHeader) / StructureSizes.PointData);

                            yield return new SlcLoop
                            {
                                DeviceHeader = stream.ReadStruct<PDeviceFlashHeader>(),
                                Points = Enumerable.Range(0, pointDataSize).Select(_ => stream.ReadStruct<PointData>()).ToArray()
                            };
                        }
                        break;

                    case FlashDataType.Dialer:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Dialer>();
                        else
                            yield return stream.ReadStruct<Gen1.Dialer>().Up();

                        break;

                    case FlashDataType.IPDialer:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<IPDialer>();
                        else
                            yield return stream.ReadStruct<Gen1.IPDialer>().Up();

                        break;

                    case FlashDataType.ClassACard:
                        yield return stream.ReadStruct<ClassACard>();
                        break;

                    case FlashDataType.EmailReporting:
                        yield return stream.ReadStruct<EmailReporting>();
                        break;

                    case FlashDataType.CrossZone:
                        yield return stream.ReadStruct<CrossZone>();
                        break;

                    case FlashDataType.Drv50:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Drv50>();
                        else
                            yield return stream.ReadStruct<Gen1.Drv50>().Up();

                        break;

                    case FlashDataType.Led16:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Led16>();
                        else
                            yield return stream.ReadStruct<Gen1.Led16>().Up();

                        break;

                    case FlashDataType.Rly5:

                        if (isGen2Panel)
                            yield return stream.ReadStruct<Rly5>();
                        else
                            yield return stream.ReadStruct<Gen1.Rly5>().Up();

                        break;

                    case FlashDataType.Fcb1000:
                        yield return stream.ReadStruct<Fcb1000>();
                        break;

                    case FlashDataType.Nce1000:
                        yield return stream.ReadStruct<Nce1000>();
                        break;

                    case FlashDataType.Ncf1000:
                        yield return stream.ReadStruct<Ncf1000>();
                        break;

                    case FlashDataType.Spg1000:
                        yield return stream.ReadStruct<Spg1000>();
                        break;

                    case FlashDataType.Fib1000:
                        yield return stream.ReadStruct<Fib1000>();
                        break;

                    case FlashDataType.EmailReminder:
                        yield return stream.ReadStruct<EmailReminders>();
                        break;

                    case FlashDataType.Mc1000HostSide:
                        yield return stream.ReadStruct<Mc1000Host>();
                        break;

                    case FlashDataType.Mc1000ClientSide:
                        yield return stream.ReadStruct<Mc1000Client>();
                        break;

                    case FlashDataType.OemCodeOptions:
                        yield return stream.ReadStruct<OemCodeOptions>();
                        break;

                    case FlashDataType.ProgrammableEols:
                        yield return stream.ReadStruct<ProgrammableEolValues>();
                        break;

                    case FlashDataType.SmokeControl:
                        // The fixed part of the record is taken as the SmokeControl size minus one
                        // zone options entry, and what remains of Length is divided into entries.
                        // For example, if Length is that fixed part plus four entry sizes, four
                        // options are read.
                        var optSize = RecordCount((header.Length - (StructureSizes.SmokeControl - StructureSizes.SmokeControlZoneOptions)) / StructureSizes.SmokeControlZoneOptions);

                        // The read order is header, then flags as a 16-bit value, then
                        // SmokeControl.ReservedSize 16-bit reserved words, then the options.
                        // WriteStructures writes the same fields in the same order.
                        yield return new SmokeControl
                        {
                            Header = stream.ReadStruct<FlashHeader>(),
                            SmokeControlFlags = stream.DeserializeInt<SmokeControlFlags>(typeof(UInt16)),
                            Reserved = Enumerable.Range(0, SmokeControl.ReservedSize).Select(_ => stream.DeserializeInt<UInt16>(typeof(UInt16))).ToArray(),
                            SmokeControlZoneOptions = Enumerable.Range(0, optSize).Select(_ => stream.ReadStruct<SmokeControlZoneOptions>()).ToArray()
                        };
                        break;

                    case FlashDataType.NetworkDefinition:
                        yield return stream.ReadStruct<NetworkDefinition>();
                        break;

                    case FlashDataType.NetworkAnnunciator:
                        yield return stream.ReadStruct<NetworkAnnunciator>();
                        break;

                    case FlashDataType.UserBuildingAccess:
                        // Same header-plus-array layout as the user profiles, counted in building
                        // map sizes.
                        var buildingsSize = RecordCount((header.Length - StructureSizes.FlashHeader) / StructureSizes.BuildingMap);

                        yield return new UserBuildingAccess
                        {
                            Header = stream.ReadStruct<FlashHeader>(),
                            BuildingMaps = Enumerable.Range(0, buildingsSize).Select(_ => stream.ReadStruct<BuildingMap>()).ToArray()
                        };
                        break;

                    case FlashDataType.PseudoPoint:
                        // Like the SLC loops, this record starts with a PDeviceFlashHeader, so
                        // that size is subtracted before dividing by the pseudo point size.
                        var psuedoSize = RecordCount((header.Length - StructureSizes.PDeviceFlashHeader) / StructureSizes.PseudoPointData);

                        yield return new PseudoPoints
                        {
                            DeviceHeader = stream.ReadStruct<PDeviceFlashHeader>(),
                            PseudoPointData = Enumerable.Range(0, psuedoSize).Select(_ => stream.ReadStruct<PseudoPointData>()).ToArray()
                        };
                        break;

                    case FlashDataType.ZonePanelReference:
                        // Counts panel references after a plain FlashHeader.
                        var refsSize = RecordCount((header.Length - StructureSizes.FlashHeader) / StructureSizes.PanelReference);

                        yield return new ZonePanelReference
                        {
                            Header = stream.ReadStruct<FlashHeader>(),
                            PanelReferences = Enumerable.Range(0, refsSize).Select(_ => stream.ReadStruct<PanelReference>()).ToArray()
                        };
                        break;

                    case FlashDataType.DialerAccountPanelMask:
                        yield return stream.ReadStruct<NetworkDialerPanels>();
                        break;

                    case FlashDataType.IPDialerAccountPanelMask:
                        yield return stream.ReadStruct<NetworkIPDialerPanels>();
                        break;

                    case FlashDataType.AudioPatterns:
                        // Stores the peeked header and lets ReadStructList size the pattern list
                        // from Length, like the Zone case.
                        yield return new AudioPatterns()
                        {
                            Header = header,
                            AudioPattern = stream.ReadStructList<FlashHeader, AudioPattern>(header.Length).ToArray()
                        };
                        break;

                    case FlashDataType.VoiceZoneOptions:
                        // Same header-plus-array count, using the voice zone data size.
                        var voiceZoneDataSize = RecordCount((header.Length - StructureSizes.FlashHeader) / StructureSizes.VoiceZoneData);

                        yield return new VoiceZoneOptions
                        {
                            Header = stream.ReadStruct<FlashHeader>(),
                            VoiceZone = Enumerable.Range(0, voiceZoneDataSize).Select(_ => stream.ReadStruct<VoiceZone>()).ToArray()
                        };
                        break;

                    case FlashDataType.DistributedAmpDualChannel:
                        yield return stream.ReadStruct<DistributedAmp>();
                        break;

                    // Both amplifier data types map to the same DistributedAmp struct.
                    case FlashDataType.DistributedAmpSingleChannel:
                        yield return stream.ReadStruct<DistributedAmp>();
                        break;

                    case FlashDataType.Vm1000:
                        yield return stream.ReadStruct<Vm1000>();
                        break;

                    case FlashDataType.Fft1000:
                        yield return stream.ReadStruct<Fft1000>();
                        break;

                    case FlashDataType.Psk1000:
                        yield return stream.ReadStruct<Psk1000>();
                        break;

                    case FlashDataType.Scui1000:
                        yield return stream.ReadStruct<Scui1000>();
                        break;

                    case FlashDataType.FsaeOptions:
                        yield return stream.ReadStruct<FsaeOptions>();
                        break;

                    case FlashDataType.CommandButton:
                        yield return stream.ReadStruct<CommandButtons>();
                        break;

                    // Seeking Length bytes from the current position lands on the next record,
                    // because the header was rewound and Length covers the whole record. These
                    // records are never yielded, and WriteStructures writes nothing for them.
                    case FlashDataType.MacAddress:
                    case FlashDataType.AudioMessages:
                    case FlashDataType.Rm1000:
                    case FlashDataType.Encrypted:
                        // Known data types that we skip
                        stream.Seek(header.Length, SeekOrigin.Current);
                        break;

                    case FlashDataType.Option:
                    case FlashDataType.Progress:
                        // Panel should not be using these data types at this time
                        break;

                    // Any DataType not listed stops the enumeration with an exception, and records
                    // already yielded stay with the caller.
                    default:
                        throw new InvalidOperationException(
                            $"Unknown data type encountered ({header.DataType}).\n" +
                            $"Please obtain the latest version of this software.");
                }

                // Guards against an endless loop: a record that leaves the position at or before
                // its start would be read again on every pass. A skipped record with Length 0, for
                // example, leaves the position unchanged and is reported here.
                if (stream.Position <= last)
                {
                    throw new InvalidOperationException(
                        $"Record of data type {header.DataType} at offset {last} does not advance the stream.");
                }
            }
        }

        /// <summary>
        /// Checks an item count computed from a record Length and returns it unchanged. Integer
        /// division truncates toward zero, so the count is negative only when Length falls short of
        /// the header by at least one item size. A smaller shortfall gives 0 items.
        /// </summary>
        private static int RecordCount(int count)
        {
            if (count < 0)
                throw new InvalidOperationException("Record length is smaller than its header.");

            return count;
        }

        /// <summary>
        /// Serialized an sequence of <see cref="IFlashRecord"/> to a stream of raw bytes.
        /// </summary>
        /// <param name="stream">A target stream to write the raw bytes to.</param>
        /// <param name="structures">A sequence of flash records to be written.</param>
        /// <exception cref="InvalidOperationException">Input data is corrupt or invalid.</exception>
        public static void WriteStructures(this Stream stream, IEnumerable<IFlashRecord> structures)
        {
            // True until we process an application structure
            bool isGen2Panel = true;

            // The generation flag starts true, so records placed before SoftwareAndVersion are
            // written in the default layout. The stream must be seekable, since each record's
            // length is patched after it is written. The first record goes at the current
            // position, and each later one is appended at the end.
            foreach (var structure in structures)
            {
                // The header's DataType chooses the layout. The bytes written at offsets 2 and 3
                // of the record are replaced with the measured length afterwards.
                var flashHeader = structure.Header;

                // Start of this record, used to measure how many bytes the case below wrote.
                long startPosition = stream.Position;

                // Each case writes the record's full bytes, header first, because the length patch
                // below assumes the record begins at startPosition.
                switch (flashHeader.DataType)
                {
                    case FlashDataType.Erased:
                        break;

                    case FlashDataType.SoftwareAndVersion:
                        stream.WriteStruct(structure);
                        // The generation changes only after this record is written, so only later
                        // records are affected.
                        isGen2Panel = PanelModels.Get(((SoftwareAndVersion)structure).ApplicationName).IsGen2();
                        break;

                    case FlashDataType.Ethernet:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.EmailAccount:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.SystemOptions:

                        // For gen 1 panels the record is cast to the default type and converted
                        // with Down, the reverse of the reader's Up. A record of another runtime
                        // type makes the cast throw InvalidCastException.
                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((SystemOptions)structure).Down());

                        break;

                    case FlashDataType.UserProfile:
                        // Writes the header and the profiles separately, the same split the reader
                        // expects. The profile count in the output follows the array, not the
                        // header's old Length.
                        stream.WriteStruct(flashHeader);
                        stream.WriteStructList(((UserProfiles)structure).Profiles);
                        break;

                    case FlashDataType.Zone:
                        if (isGen2Panel)
                        {
                            stream.WriteStruct(flashHeader);
                            stream.WriteStructList(((Zone)structure).ZoneData);
                        }
                        else
                        {
                            // The gen 2 header is written unchanged, and only the zone data comes
                            // from the Down conversion.
                            stream.WriteStruct(flashHeader);
                            stream.WriteStructList(((Zone)structure).Down().ZoneData);
                        }

                        break;

                    case FlashDataType.JobDetails:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.ZoneAssignmentPool:
                        // Header followed by the raw ushort pool values, matching the reader's
                        // ReadValueList.
                        stream.WriteStruct(flashHeader);
                        stream.WriteValueList(((ZoneAssignmentPool)structure).ZonePools);
                        break;

                    case FlashDataType.Keypad:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.PowerSupply:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((PowerSupply)structure).Down());

                        break;

                    case FlashDataType.Pfc6006Smp:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Pfc6006SmpPowerSupply)structure).Down());

                        break;

                    case FlashDataType.Pfc6500PowerSupply:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Pfc6500PowerSupply)structure).Down());

                        break;

                    case FlashDataType.Psn1000PowerSupply:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Psn1000PowerSupply)structure).Down());

                        break;

                    case FlashDataType.Pfc4064Conv:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Idc6Conv:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.ProgrammableBoardRelay:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.SlcLoop:
                    case FlashDataType.Gen2SlcLoop:
                        // Same choice as when reading: only SlcLoop on a gen 1 panel goes through
                        // Down, and both data types are cast to SlcLoop here.
                        if (flashHeader.DataType == FlashDataType.SlcLoop && !isGen2Panel)
                        {
                            // Down is called once, and its result supplies both the device header
                            // and the points.
                            var tmp = ((SlcLoop)structure).Down();
                            stream.WriteStruct(tmp.DeviceHeader);
                            stream.WriteStructList(tmp.Points);
                        }
                        else
                        {
                            stream.WriteStruct(((SlcLoop)structure).DeviceHeader);
                            stream.WriteStructList(((SlcLoop)structure).Points);
                        }
                        break;

                    case FlashDataType.Dialer:
                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Dialer)structure).Down());

                        break;

                    case FlashDataType.IPDialer:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((IPDialer)structure).Down());

                        break;

                    case FlashDataType.ClassACard:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.EmailReporting:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.CrossZone:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Drv50:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Drv50)structure).Down());

                        break;

                    case FlashDataType.Led16:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Led16)structure).Down());

                        break;

                    case FlashDataType.Rly5:

                        if (isGen2Panel)
                            stream.WriteStruct(structure);
                        else
                            stream.WriteStruct(((Rly5)structure).Down());

                        break;

                    case FlashDataType.Fcb1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Nce1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Ncf1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Spg1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Fib1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.EmailReminder:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Mc1000HostSide:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Mc1000ClientSide:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.OemCodeOptions:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.ProgrammableEols:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.SmokeControl:
                        // Fields are written in the reader's order. The flags are serialized as a
                        // 16-bit value to match DeserializeInt on the read side.
                        stream.WriteStruct((FlashHeader)structure.Header);
                        stream.SerializeInt(((SmokeControl)structure).SmokeControlFlags, typeof(UInt16));
                        stream.WriteValueList(((SmokeControl)structure).Reserved);
                        stream.WriteStructList(((SmokeControl)structure).SmokeControlZoneOptions);
                        break;

                    case FlashDataType.NetworkDefinition:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.NetworkAnnunciator:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.UserBuildingAccess:
                        // Header then building maps; the record's length is fixed up below from
                        // what was actually written.
                        stream.WriteStruct((FlashHeader)structure.Header);
                        stream.WriteStructList(((UserBuildingAccess)structure).BuildingMaps);
                        break;

                    case FlashDataType.PseudoPoint:
                        // Starts with the device header rather than a FlashHeader, which is the
                        // layout the reader expects for pseudo points.
                        stream.WriteStruct(((PseudoPoints)structure).DeviceHeader);
                        stream.WriteStructList(((PseudoPoints)structure).PseudoPointData);
                        break;

                    case FlashDataType.ZonePanelReference:
                        stream.WriteStruct((FlashHeader)structure.Header);
                        stream.WriteStructList(((ZonePanelReference)structure).PanelReferences);
                        break;

                    case FlashDataType.DialerAccountPanelMask:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.IPDialerAccountPanelMask:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.AudioPatterns:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.VoiceZoneOptions:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.DistributedAmpDualChannel:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.DistributedAmpSingleChannel:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Vm1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Fft1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Psk1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.Scui1000:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.FsaeOptions:
                        stream.WriteStruct(structure);
                        break;

                    case FlashDataType.CommandButton:
                        stream.WriteStruct(structure);
                        break;

                    // These types produce no bytes, so the length patch below is skipped and the
                    // record does not appear in the output.
                    case FlashDataType.MacAddress:
                    case FlashDataType.AudioMessages:
                    case FlashDataType.Rm1000:
                    case FlashDataType.Encrypted:
                        // Known data types that we skip
                        break;

                    case FlashDataType.Option:
                    case FlashDataType.Progress:
                        // Panel should not be using these data types at this time
                        break;

                    // An unknown DataType throws mid-write, and records already written stay in
                    // the stream.
                    default:
                        throw new InvalidOperationException(
                            $"Unknown data type encountered ({flashHeader.DataType}).\n" +
                            $"Please obtain the latest version of this software.");
                }

                // Bytes written for this record, header included. For example, a record that wrote
                // 300 bytes gets length 300.
                long length = stream.Position - startPosition;

                // Records that wrote nothing are left untouched.
                if (length > 0)
                {
                    // Moves from the record's end back to startPosition + 2. The offset is
                    // -(length - 2), so for 300 bytes the position moves back 298.
                    stream.Seek(-(length - 2), SeekOrigin.Current);

                    // Writes the length little-endian, low byte first: 300 = 0x012C becomes 0x2C
                    // then 0x01. Only 16 bits are kept, so a length of 65540 would be stored as 4.
                    stream.WriteByte((Byte)(length & 0xFF));
                    stream.WriteByte((Byte)((length >> 8) & 0xFF));
                }

                // The patch left the position at startPosition + 4, so this seek returns to the
                // end and the next record is appended after this one.
                stream.Seek(0, SeekOrigin.End);
            }
        }
    }
}
