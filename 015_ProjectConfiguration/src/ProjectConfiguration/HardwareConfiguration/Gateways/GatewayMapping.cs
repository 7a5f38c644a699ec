/*
 * Rebuilds a gateway's input or output data bytes from an imported XML document.
 * CreateInputMapping copies names from the first NetworkToCpu section onto the input bytes in
 * order. CreateOutputMapping reads the first CpuToNetwork section, names direct outs by byte
 * location, and then links routed bytes to the station's reserved bytes. It finds those bytes
 * through a lookup keyed by source address id and offset, built by CreateMappingDictionary. Both
 * methods call Remove on every existing data byte before writing any names, and subclasses can
 * hook in through the virtual CreateDirectOutReplacement, CreatedLogicResult and Log methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Gateway;
using static MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways.ReservedDataBytes;

namespace MeldaRo.ProjectConfiguration.HardwareConfiguration.Gateways
{
    public class GatewayMapping
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        public void CreateInputMapping(IConfigurationItemGateway gateway, XDocument document)
        {
            // ToList takes a snapshot of the input bytes, so the Remove loop and the later Zip
            // both work on the same fixed order.
            var gatewayDataBytes = gateway.Inputs.DataBytes.Cast<GatewayDataByte>().ToList();
            foreach (var item in gatewayDataBytes)
            {
                item.Remove();
            }

            // Zip pairs the n-th Byte element with the n-th data byte and stops at the shorter
            // sequence, so extra elements or extra data bytes are left untouched; First throws
            // InvalidOperationException when the document has no NetworkToCpu element.
            var byteItems = document.Root
                                    .Descendants(GatewayImportResources.NetworkToCpu)
                                    .First()
                                    .Elements(GatewayImportResources.Byte)
                                    .Zip(gatewayDataBytes, (e, b) => new {XElement = e, DataByte = b});
            foreach (var item in byteItems)
            {
                // bool.Parse accepts only "True" or "False", in any case, and throws on anything
                // else; a byte marked as not routed gets no name from the document.
                if (!bool.Parse(item.XElement.Attribute(GatewayImportResources.IsRouted).Value))
                {
                    continue;
                }

                item.DataByte.TagName = item.XElement.Attribute(GatewayImportResources.TagName).Value;
                var dataBits = item.XElement.Descendants(GatewayImportResources.NetworkTagName).ToList();
                // Each routed Byte element must carry at least eight NetworkTagName descendants,
                // and bit n takes the Value attribute of the n-th one in document order.
                for (var dataBitIndex = 0; dataBitIndex < 8; dataBitIndex++)
                {
                    item.DataByte.DataBits[dataBitIndex].TagName = dataBits[dataBitIndex].Attribute(GatewayImportResources.Value).Value;
                }

                Log("added custom DataByte at Index {0}: {1}", item.DataByte.TotalIndex, item.DataByte.TagName);
            }
        }

        public void CreateOutputMapping(IGateway gateway, XDocument document, IGateway mappedGateway, bool shouldCpuOutputsMappedToDirectOuts = false)
        {
            // Output data bytes are addressed by the index taken from the document's
            // FBByteLocation and ByteDstOffset values, so those values must lie inside this list.
            var gatewayDataBytes = ((IConfigurationItemGateway) gateway).Outputs.DataBytes.Cast<GatewayDataByte>().ToList();
            var element = document.Root
                                  .Descendants(GatewayImportResources.CpuToNetwork)
                                  .First();

            // The destination id picks the keys CreateMappingDictionary uses for the mapped
            // gateway: 19 selects source id 20 and output offsets from 70, and any other value
            // selects source id 18 and offsets from 20.
            var isGateway1 = int.Parse(element.Attribute(GatewayImportResources.DstAddressId).Value) == 19;
            foreach (var item in gatewayDataBytes)
            {
                item.Remove();
            }

            // Direct outs are named first, so a later Routing entry for the same index can still
            // link a reserved byte to it or rename it.
            foreach (var directOut in element.Elements(GatewayImportResources.DirectOut))
            {
                var tagName = directOut.Attribute(GatewayImportResources.TagName).Value;
                var dataByteIndex = int.Parse(directOut.Attribute(GatewayImportResources.FbByteLocation).Value);
                gatewayDataBytes[dataByteIndex].TagName = tagName;
                var dataBits = directOut.Descendants(GatewayImportResources.NetworkTagName).ToList();
                for (var dataBitIndex = 0; dataBitIndex < 8; dataBitIndex++)
                {
                    gatewayDataBytes[dataByteIndex].DataBits[dataBitIndex].TagName = dataBits[dataBitIndex].Attribute(GatewayImportResources.Value).Value;
                }

                Log("added custom DataByte at Index {0}: {1}", dataByteIndex, tagName);
            }

            var mapping = CreateMappingDictionary(gateway, isGateway1, mappedGateway);
            // Each Byte element goes through three passes in this order: reserved-byte linking,
            // optional CPU direct-out renaming, then logic-result naming. A later pass overwrites
            // what an earlier pass wrote for the same destination index.
            foreach (var item in element.Elements(GatewayImportResources.Byte))
            {
                var srcAddressId = int.Parse(item.Attribute(GatewayImportResources.SrcAddressId).Value);
                var srcOffset = int.Parse(item.Attribute(GatewayImportResources.SrcOffset).Value);
                var id = new MappingId(srcAddressId, srcOffset);
                // Keys missing from the lookup are skipped; MappingId compares by value, so a
                // newly built id finds the entry with the same address id and offset.
                if (mapping.ContainsKey(id))
                {
                    // One source byte can route to several destination offsets, and each of them
                    // gets the same reserved byte.
                    foreach (var routedItem in item.Elements(GatewayImportResources.Routing))
                    {
                        var dataByteIndex = int.Parse(routedItem.Attribute(GatewayImportResources.ByteDstOffset).Value);
                        gatewayDataBytes[dataByteIndex].ReservedByte = mapping[id];
                        Log("mapped data from {0} to Index {1}", gatewayDataBytes[dataByteIndex].Name, dataByteIndex);
                    }
                }

                // Only when the caller asks for it and the station's CPU module is a
                // CpuCop2ViewModelBase are source id 15 offsets 0 and 1 turned into plain named
                // outputs; clearing ReservedByte drops the link made in the first pass.
                if (shouldCpuOutputsMappedToDirectOuts)
                {
                    var cpu = ((IHardwareModule) gateway).Station.HardwareModules.CpuModule as CpuCop2ViewModelBase;
                    if ((cpu != null) &&
                        (srcAddressId == 15) &&
                        ((srcOffset >= 0) && (srcOffset <= 1)))
                    {
                        foreach (var routedItem in item.Elements(GatewayImportResources.Routing))
                        {
                            var dataByteIndex = int.Parse(routedItem.Attribute(GatewayImportResources.ByteDstOffset).Value);
                            gatewayDataBytes[dataByteIndex].ReservedByte = null;
                            gatewayDataBytes[dataByteIndex].TagName = string.Format("CPU Output [{0}]", (srcOffset == 0) ? "0 - 3" : "4 - 7");
                            for (var i = 0; i < 4; i++)
                            {
                                var dataBit = gatewayDataBytes[dataByteIndex].DataBits[i];
                                // Example: srcOffset 1 and bit index 2 give "IQ3", while srcOffset
                                // 0 and index 0 give "Q1"; when the hook returns false the bit
                                // name is emptied instead.
                                dataBit.TagName = CreateDirectOutReplacement(srcOffset, dataBit) ? string.Format("{0}{1}", srcOffset == 0 ? "Q" : "IQ", i + 1) : string.Empty;
                            }
                            for (var i = 4; i < 8; i++)
                            {
                                gatewayDataBytes[dataByteIndex].DataBits[i].TagName = string.Empty;
                            }
                        }
                    }
                }

                // Source id 25 offsets 0 to 19 become logic-result bytes with bits named "0" to
                // "7"; mapped-gateway output bytes are keyed under id 25 from offset 20 or 70, so
                // they never reach this branch.
                if (srcAddressId == 25)
                {
                    if ((srcOffset >= 0) && (srcOffset < 20))
                    {
                        foreach (var routedItem in item.Elements(GatewayImportResources.Routing))
                        {
                            var dataByteIndex = int.Parse(routedItem.Attribute(GatewayImportResources.ByteDstOffset).Value);
                            gatewayDataBytes[dataByteIndex].TagName = string.Format("LogicResult {0}", srcOffset);
                            for (var i = 0; i < 8; i++)
                            {
                                gatewayDataBytes[dataByteIndex].DataBits[i].TagName = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }

                            // Called once for each routing destination, after the byte and its
                            // bits have been named.
                            CreatedLogicResult(srcOffset, gatewayDataBytes[dataByteIndex]);
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     checks if a direct out replacement should be created for a certain databit
        /// </summary>
        /// <param name="moduleId">the handle for the module</param>
        /// <param name="dataBit">the databit</param>
        /// <returns>true if it should be replaced, false otherwise</returns>
        protected virtual bool CreateDirectOutReplacement(int moduleId, IGatewayDataBit dataBit)
        {
            // By default every CPU output bit keeps its name; an override can return false to
            // blank selected bits.
            return true;
        }

        /// <summary>
        /// Empty by default; a subclass can react to each logic-result byte that
        /// CreateOutputMapping creates.
        /// </summary>
        protected virtual void CreatedLogicResult(int logicResultId, IGatewayDataByte logicResultByte)
        {
        }

        /// <summary>
        /// Both mapping methods report every renamed or linked byte through this method, which by
        /// default writes to the class logger at Info level.
        /// </summary>
        protected virtual void Log(string message, params object[] args)
        {
            Logger.Info(message, args);
        }

        /// <summary>
        /// Builds the lookup from source bytes to reserved bytes for one station; Dictionary.Add
        /// throws on a duplicate key, so the id and offset ranges below must not overlap.
        /// </summary>
        private static Dictionary<MappingId, ReservedDataByte> CreateMappingDictionary(IGateway gateway, bool isGateway1, IGateway mappedGateway)
        {
            var result = new Dictionary<MappingId, ReservedDataByte>();

            var station = ((IHardwareModule) gateway).Station;
            // With a CpuCop2ViewModelBase CPU, ModuleInput2 bytes are requested as well, and
            // source id 14 offsets 0 to 11 are taken from that combined list, so at least twelve
            // reserved bytes must come back.
            var isCpu = station.HardwareModules.CpuModule is CpuCop2ViewModelBase;
            var byteType = new List<DataByteTypes> {DataByteTypes.ModuleInput};
            if (isCpu)
            {
                byteType.Add(DataByteTypes.ModuleInput2);
            }

            var reservedInputDataList = station.ReservedDataBytes.GetReservedBytes(byteType);
            for (var i = 0; i <= 11; i++)
            {
                result.Add(new MappingId(14, i), reservedInputDataList[i]);
            }

            var reservedService = station.ReservedDataBytes.GetReservedBytes(DataByteTypes.ModuleOutput);
            result.Add(new MappingId(15, 0), reservedService[0]);
            for (var i = 1; i <= 11; i++)
            {
                // With such a CPU, offsets 0 and 1 both map to reservedService[0] and offset 11
                // maps to reservedService[10]; without one, offset i maps to reservedService[i].
                result.Add(new MappingId(15, i), reservedService[i - (isCpu ? 1 : 0)]);
            }

            // Each module state factory is keyed by its list position under source id 27.
            for (var i = 0; i < station.ModuleStates.Count; i++)
            {
                result.Add(new MappingId(27, i), station.ModuleStates[i].ReservedFactory);
            }

            if (mappedGateway != null)
            {
                // Only input bytes that have a factory are counted, so offset i is the position
                // among these filtered bytes and not in the full list.
                var inputBytes = station.ReservedDataBytes.GetGatewayInputBytesFor(mappedGateway).Where(databyte => databyte.Factory != null).ToList();
                for (var i = 0; i < inputBytes.Count; i++)
                {
                    result.Add(new MappingId(isGateway1 ? 20 : 18, i), inputBytes[i]);
                }

                var outputBytes = station.ReservedDataBytes.GetGatewayOutputBytesFor(mappedGateway);
                for (var i = 0; i < outputBytes.Count; i++)
                {
                    //shall never be in the other gateways, since its a different area
                    result.Add(new MappingId(25, i + (isGateway1 ? 70 : 20)), outputBytes[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Deriving from Tuple gives value equality and hashing on the two ints, which the
        /// dictionary lookups rely on.
        /// </summary>
        private class MappingId : Tuple<int, int>
        {
            public MappingId(int srcAddressId, int srcOffset)
                : base(srcAddressId, srcOffset)
            {
            }
        }

        /// <summary>
        /// Element names carry the network namespace prefix in XName string form, while attribute
        /// names stay unqualified, which matches how Descendants, Elements and Attribute are called
        /// above.
        /// </summary>
        internal static class GatewayImportResources
        {
            public const string TypeCode = "TypeCode";
            public const string TagName = "TagName";
            private const string NetworkNamespace = "{http://www.sick.de/flexisoft/1.0/networkContainer}";
            public const string IsRouted = "IsRouted";
            public const string FbByteLocation = "FBByteLocation";
            public const string NetworkToCpu = NetworkNamespace + "NetworkToCpu";
            public const string CpuToNetwork = NetworkNamespace + "CpuToNetwork";
            public const string Byte = NetworkNamespace + "Byte";
            public const string NetworkTagName = NetworkNamespace + "TagName";
            public const string Value = "Value";
            public const string DirectOut = NetworkNamespace + "DirectOut";
            public const string DstAddressId = "DstAddressID";
            public const string SrcAddressId = "SrcAddressID";
            public const string SrcOffset = "SrcOffset";
            public const string Routing = NetworkNamespace + "Routing";
            public const string ByteDstOffset = "ByteDstOffset";
        }
    }
}
