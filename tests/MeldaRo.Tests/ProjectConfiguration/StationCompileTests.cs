using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.ProjectConfiguration.Interfaces.Logic;
using MeldaRo.ProjectConfiguration.LogicConfiguration.FunctionBlocks;
using MeldaRo.ProjectConfiguration.Target.FunctionBlock;
using MeldaRo.ProjectConfiguration.Target.Hardware;
using MeldaRo.Serialization;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // The library's own item reader, the device bytes and checksum of the station's target, and the compiler of a
    // station made from the module library (LibraryProject).
    [Collection("ProjectConfiguration")]
    public class StationCompileTests
    {
        [Fact]
        public void TheStationChecksumFollowsTheDeviceBytesOfLogicAndHardware()
        {
            IConfigurationItemPortProvider[] latch = LibraryProject.Latch("1002");
            Station station = Project.CurrentProject.CurrentStation;
            station.UpdateTargetCrc();
            uint crc = station.Crc;

            ((OrViewModel)latch[0]).VariableNumberOfInputs = 3;
            station.UpdateTargetCrc();
            Assert.NotEqual(crc, station.Crc);
            ((OrViewModel)latch[0]).VariableNumberOfInputs = 2;
            station.UpdateTargetCrc();
            Assert.Equal(crc, station.Crc);

            station.AddItem(LibraryProject.Item<IConfigurationItem>("1101"));
            station.UpdateTargetCrc();
            Assert.NotEqual(crc, station.Crc);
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
            Assert.True(compiler.CpuUsage > 0);
            Assert.Equal(4, compiler.CpuCycleTime);

            // Blocks past the base cycle's share take the next multiple of it.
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
            Repository library = LibraryProject.Library;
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
                // Its id is left to the library's own item, which the id registry (weakly) holds and projects are opened with.
                own.SetAttributeValue("Id", IdRegistry.UndefinedId);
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
