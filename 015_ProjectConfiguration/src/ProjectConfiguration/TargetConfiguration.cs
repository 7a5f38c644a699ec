/*
 * Rebuilds a station's target description as XML. Update runs the compiler, gathers the hardware
 * items and one selected gateway, and adds the logic version with the compiler's function blocks
 * and mappings. It then stamps the whole tree with a CRC. Update must run before CrcString or
 * TargetElements are read, because both are null until then. AddList writes each item list with
 * sequence numbers and a count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration.CPUs;
using MeldaRo.ProjectConfiguration.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration
{

    internal class TargetConfiguration
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly Station myStation;

        public TargetConfiguration(Station station)
        {
            myStation = station;
        }

        public string CrcString { get; private set; }

        public XElement TargetElements { get; private set; }

        public void Update()
        {
            try
            {
                // A failed build is only logged, and the XML below is still built from whatever
                // the compiler currently holds.
                myStation.Compiler.BuildTargetConfiguration(0, true, false, true);
            } catch (Exception)
            {
                Logger.Warn("Target Configuration is not valid");
            }

            TargetElements = new XElement("Target");
            var elements =
                myStation.Modules.OfType<IConfigurationItemTarget>().ToList();

            // Only one gateway goes into the hardware list, chosen in the order Modbus, then
            // Profinet, then EthernetIp.
            var gateway =
                myStation.Gateways.FirstOrDefault(a => a is GatewayModbusViewModel);
            if (gateway == null)
            {
                gateway =
                    myStation.Gateways.FirstOrDefault(a => a is GatewayProfinetViewModel);
                if (gateway == null)
                {
                    gateway =
                        myStation.Gateways.FirstOrDefault(a => a is GatewayEthernetIpViewModel);
                }
            }
            if (gateway != null)
            {
                int index = 0;
                // The gateway goes after a CPU at the head of the list and otherwise goes first:
                // [Cpu, A] becomes [Cpu, Gateway, A], while [A] becomes [Gateway, A].
                if (elements.Count > 0 && elements[0] is ICpuModule)
                {
                    index = 1;
                }
                elements.Insert(index,
                                (IConfigurationItemTarget)
                                gateway);
            }

            TargetElements.Add(AddList("Hardware", elements));

            var xmlLogic = new XElement("Logic");

            // Major and minor are each written with two digits, so version 1.5 gives "01.05".
            // Without a logic engine the attribute is empty.
            string version = myStation.LogicEngine == null ? string.Empty : string.Format("{0:D2}.{1:D2}", myStation.LogicEngine.LogicVersion.Major, myStation.LogicEngine.LogicVersion.Minor);

            xmlLogic.SetAttributeValue("Version", version);

            xmlLogic.Add(AddList("FunctionBlocks", myStation.Compiler.OrderedFunctionBlocks));
            xmlLogic.Add(AddList("OutputMappings", myStation.Compiler.OutputMappings));
            xmlLogic.Add(AddList("ByteMappings", myStation.Compiler.ByteMappings));

            TargetElements.Add(xmlLogic);

            // The CRC algorithm version comes from a CPU in the first hardware slot and defaults
            // to 1 otherwise.
            uint crcVersion = 1;
            CpuBaseViewModel cpuViewModel = null;
            if (elements.Count > 0)
            {
                cpuViewModel = elements[0] as CpuBaseViewModel;
            }
            if (cpuViewModel != null)
            {
                crcVersion = cpuViewModel.CrcVersion;
            }
            CrcString = StationTargetCrc.GetCrc(TargetElements, crcVersion);
            // The checksum is added after the CRC is computed, so it covers Hardware and Logic but
            // not itself.
            TargetElements.Add(new XElement("Checksum", CrcString));
        }

        private XElement AddList(string nodeName, IEnumerable<IConfigurationItemTarget> children)
        {
            var xmlList = new XElement(nodeName);
            int index = 0;
            foreach (var childTargetElement in
                children.Select(targetItem => targetItem.TargetConfiguration))
            {
                // An existing SequenceNumber is kept; otherwise the item's position in this list
                // is used, starting at 0.
                if (childTargetElement.Attribute("SequenceNumber") == null)
                {
                    childTargetElement.Add(new XAttribute("SequenceNumber", index));
                }
                xmlList.Add(childTargetElement);
                ++index;
            }

            xmlList.Add(new XAttribute("Count", index));
            return xmlList;
        }
    }
}
