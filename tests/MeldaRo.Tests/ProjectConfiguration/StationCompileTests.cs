using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.ProjectConfiguration.Target.Logic;
using MeldaRo.Serialization;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // The library's own item reader, the device bytes and checksum of the station's target, and the compiler of a
    // station made from the module library (LibraryProject).
    [Collection("ProjectConfiguration")]
    public class StationCompileTests
    {
        // The station's target as TargetConfiguration.Update lays it out (Station.Configuration.cs), each element holding
        // its device bytes as ConfigurationItemTargetBase.TargetConfiguration writes them (SerializationHelperExtend.XmlSerialize).
        private static XElement Target(object[] hardware, FunctionBlockBase[] functionBlocks, OutMap[] outputMappings)
        {
            XElement List(string name, IEnumerable<XElement> elements)
            {
                var list = new XElement(name, elements.Select((element, index) => { element.SetAttributeValue("SequenceNumber", index); return element; }));
                list.SetAttributeValue("Count", list.Elements().Count());
                return list;
            }

            return new XElement("Target",
                List("Hardware", hardware.Select(config => config.XmlSerialize())),
                new XElement("Logic", new XAttribute("Version", "01.00"),
                    List("FunctionBlocks", functionBlocks.Select(block => block.XmlSerialize())),
                    List("OutputMappings", outputMappings.Select(mapping => SerializationHelper.XmlSerialize(mapping))),
                    List("ByteMappings", Enumerable.Empty<XElement>())));
        }

        // StationTargetCrc is internal to 015.
        private static byte[] Crc(XElement target, uint crcVersion)
        {
            var method = typeof(SerializationHelperExtend).Assembly.GetType("MeldaRo.ProjectConfiguration.StationTargetCrc").GetMethod("GetCrc");
            return Convert.FromBase64String((string)method.Invoke(null, new object[] { target, crcVersion }));
        }

        [Fact]
        public void TheStationChecksumCoversTheDeviceBytesOfHardwareAndLogicInOrderAndCarriesTheCpuCrcVersion()
        {
            // A COP2 CPU and an SDIO module; an off delay fed by SDIO input 1.1, an AND fed by the delay, mapped to SDIO output 1.0.
            var cpu = new CpuModuleV2Config();
            var sdio = new IoModuleV2Config { ModuleAddress = 1 };
            var delay = new OffDelayConfig { Delay = 500, Number = 0 };
            delay.Inputs[0].SetInputFeed(IoTypes.InputSdio, 1, 1);
            var and = new AndConfig { Number = 1 };
            and.Inputs[0].SetInputFeed(IoTypes.Temporary, 0, 0);
            and.Inputs[1].SetInputFeed(IoTypes.InputSdio, 1, 2);
            var output = new OutMap { Source = new IoPin(IoTypes.Temporary, 1, 0), Destination = new IoPin(IoTypes.OutputSdio, 1, 0) };
            object[] hardware = { cpu, sdio };
            Func<XElement> station = () => Target(hardware, new FunctionBlockBase[] { delay, and }, new[] { output });

            byte[] crc = Crc(station(), 2);
            Assert.Equal(8, crc.Length);
            Assert.Equal(2u, BitConverter.ToUInt32(crc, 0));
            // Station.Crc is bytes 4-7; the same configuration gives the same checksum whatever the CPU's CRC version.
            uint stationCrc = BitConverter.ToUInt32(crc, 4);
            Assert.Equal(stationCrc, BitConverter.ToUInt32(Crc(station(), 1), 4));

            // Every parameter counts, from the first element to the last, and so does the order of the function blocks.
            var changed = new List<uint>();
            delay.Delay = 600;
            changed.Add(BitConverter.ToUInt32(Crc(station(), 2), 4));
            delay.Delay = 500;
            cpu.DataInput.InputDiscrepancyTime[0] += 10;
            changed.Add(BitConverter.ToUInt32(Crc(station(), 2), 4));
            cpu.DataInput.InputDiscrepancyTime[0] -= 10;
            output.DestinationBitPosition = 1;
            changed.Add(BitConverter.ToUInt32(Crc(station(), 2), 4));
            output.DestinationBitPosition = 0;
            changed.Add(BitConverter.ToUInt32(Crc(Target(hardware, new FunctionBlockBase[] { and, delay }, new[] { output }), 2), 4));
            Assert.Equal(stationCrc, BitConverter.ToUInt32(Crc(station(), 2), 4));
            Assert.Equal(changed.Count + 1, changed.Concat(new[] { stationCrc }).Distinct().Count());

            // The device bytes read back (as a loaded station hands them to its items) give the wiring, parameters and number.
            XElement delayElement = station().Descendants("FunctionBlocks").Elements().First();
            var read = new OffDelayConfig();
            read.XmlDeserialize(delayElement);
            Assert.Equal(500u, read.Delay);
            Assert.Equal(0u, read.Number);
            Assert.Equal(0, read.Inputs[0].CompareTo(delay.Inputs[0]));
        }

        [Fact]
        public void TheFeedbackLatchCompilesToTheSameBytesAndChecksumEveryTime()
        {
            LibraryProject.Latch("1002");
            Func<Station, string> program = station => string.Join("|", ((MeldaRo.Compiler.Compiler)station.Compiler).OrderedFunctionBlocks
                .Select(block => Convert.ToBase64String(SerializationHelper.BinarySerialize(block.FunctionBlockBase))));
            string edited = program(Project.CurrentProject.CurrentStation);

            // The compile of the opened project, then the station's target as the project file takes it, twice.
            Station opened = LibraryProject.SavedAndOpened().CurrentStation;
            Assert.Equal(edited, program(opened));
            XElement first = opened.GuiConfiguration.Element("Target");
            uint crc = opened.Crc;
            Assert.Equal(edited, program(opened));
            Assert.True(XNode.DeepEquals(first, opened.GuiConfiguration.Element("Target")));
            Assert.Equal(crc, opened.Crc);
            // Each input fed back takes the output pin of its block's own number.
            var or = ((MeldaRo.Compiler.Compiler)opened.Compiler).OrderedFunctionBlocks.OfType<OrViewModel>().Single();
            var and = ((MeldaRo.Compiler.Compiler)opened.Compiler).OrderedFunctionBlocks.OfType<AndViewModel>().Single();
            Assert.Equal(new IoPin(IoTypes.Temporary, and.FunctionBlockBase.Number, 0), or.FunctionBlockBase.Inputs[1]);
            Assert.Equal(new IoPin(IoTypes.Temporary, or.FunctionBlockBase.Number, 0), and.FunctionBlockBase.Inputs[0]);
        }

        [Fact]
        public void TheCycleTimeGrowsWithTheLogic()
        {
            Station station = LibraryProject.NewStation("1002");
            var compiler = (MeldaRo.Compiler.Compiler)station.Compiler;
            LibraryProject.Add("AND");
            double and = compiler.CpuUsage;
            Assert.True(and > 0);
            Assert.Equal(4, compiler.CpuCycleTime);

            // A bigger block takes more time than an AND; blocks past the base cycle's share take the next multiple of it.
            LibraryProject.Add("Standstill monitor SNS 4074");
            Assert.True(compiler.CpuUsage > 2 * and);
            while (compiler.CpuCycleTime == 4 && compiler.OrderedFunctionBlocks.Count < 100)
            {
                LibraryProject.Add("Standstill monitor SNS 4074");
            }
            Assert.Equal(8, compiler.CpuCycleTime);
            Assert.True(compiler.OrderedFunctionBlocks.Count < 100);
        }

        [Fact]
        public void EveryItemOfTheModuleLibraryNamesAConfigurationItemClassOfProjectConfiguration()
        {
            // The library as the start project loads it (MeldaRo/App.xaml.cs); its loader logs and drops a failing item,
            // so each item is read again on its own by the library's RepositoryItem, which looks its class up.
            new Repository();
            XElement[] items = new[] { "HardwareRepository.xml", "LogicRepository.xml" }
                .SelectMany(name =>
                {
                    using (Stream stream = typeof(Repository).Assembly.GetManifestResourceStream("MeldaRo.ObjectRepository.Resources." + name))
                    {
                        return XDocument.Load(stream).Descendants("Item").ToList();
                    }
                }).ToArray();
            Assert.True(items.Length > 80);

            var failures = new List<string>();
            foreach (XElement item in items)
            {
                // Nested items (the IOs of a container) are read before the item's own class: each has its own turn.
                var own = new XElement(item);
                own.Descendants("Item").Remove();
                Exception error = Record.Exception(() => new RepositoryItem(own));
                if (error != null)
                {
                    failures.Add($"{(string)item.Attribute("Namespace")}.{(string)item.Attribute("Class")}: {error.Message}");
                }
            }
            Assert.Empty(failures);
        }
    }
}
