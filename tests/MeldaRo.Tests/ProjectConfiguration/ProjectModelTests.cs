using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.HardwareConfiguration;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // 015's view models run under Mono with the WPF stand-in beside the test assembly (see the README).
    [Collection("ProjectConfiguration")]
    public class ProjectModelTests
    {
        [Fact]
        public void AProjectSavedAsSpfOrXmlOpensWithTheSameHashStationCrcAndToken()
        {
            // The configuration as Project.GetConfiguration builds it; a station's target data ends in its checksum,
            // base64 of the CRC version and the CRC (TargetConfiguration.Update).
            const uint crc = 0x12345678;
            string checksum = Convert.ToBase64String(BitConverter.GetBytes(1u).Concat(BitConverter.GetBytes(crc)).ToArray());
            var configuration = new XElement("Configuration", new XAttribute("Version", 2.1),
                new XElement("Users", new XAttribute("Count", 0)),
                new XElement("Stations", new XElement("Station",
                    new XElement("Target", new XElement("Hardware", new XAttribute("Count", 0)), new XElement("Checksum", checksum)),
                    new XElement("Host", new XElement("UserDocumentation", new XCData("Press <1>"))))));
            // The token the controller hands back after verifying that CRC, at timestamp 7.
            uint verify1 = crc ^ 0xFF0000FF;
            string token = Convert.ToBase64String(new[] { verify1, crc + verify1, 7u }.SelectMany(BitConverter.GetBytes).ToArray());

            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                // As Project.GetProjectFile and SaveProject do.
                var file = ProjectFile.FromConfiguration(configuration);
                file.VerifiedToken.FromBase64String(token);
                string spf = Path.Combine(directory, "Press.spf");
                string xml = Path.Combine(directory, "Press.xml");
                file.Save(spf, true);
                file.Save(xml, true);

                ProjectFile read = ProjectFile.Load(spf);
                Assert.True(XNode.DeepEquals(configuration, read.Configuration));
                // The host compares its Project.ProjectHash with the hash of the device's copy.
                Assert.Equal(ProjectFile.GetHash(configuration), read.Hash);
                Assert.Equal(new[] { crc }, read.StationCrcs);
                Assert.True(read.VerifiedToken.IsVerified);
                Assert.Equal(crc, read.VerifiedToken.Crc);
                Assert.Equal(7u, read.VerifiedToken.Timestamp);
                Assert.Equal(spf, read.Filename);

                // The bare XML keeps the project (and so its hash) but no token.
                ProjectFile fromXml = ProjectFile.Load(xml);
                Assert.Equal(read.Hash, fromXml.Hash);
                Assert.Equal(new[] { crc }, fromXml.StationCrcs);
                Assert.False(fromXml.VerifiedToken.IsVerified);
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void AProjectFileWithADamagedHashIsRefused()
        {
            var file = ProjectFile.FromConfiguration(new XElement("Configuration", new XElement("Stations")));
            byte[] content = file.GetBinaryContent();

            // The hash follows the signature (4), the empty name (1), the token (1 + 16) and its length (4). The XML still
            // unpacks; the hash check refuses it.
            content[26] ^= 1;
            Assert.Equal(ErrorTypes.HashMismatch, Assert.Throws<MeldaRoError>(() => ProjectFile.FromBinary(content)).ErrorType);
        }

        [Fact]
        public void AProjectFileThatCannotBeReadGivesTheLoadError()
        {
            // GuiData.LoadProject shows a MeldaRoError: an empty name (the language restart after a failed save), a file
            // deleted since it was listed, a cut .spf and a broken .xml.
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            try
            {
                string spf = Path.Combine(directory, "Press.spf");
                string xml = Path.Combine(directory, "Press.xml");
                byte[] content = ProjectFile.FromConfiguration(new XElement("Configuration")).GetBinaryContent();
                File.WriteAllBytes(spf, content.Take(40).ToArray());
                File.WriteAllText(xml, "<Configuration><Stations>");

                foreach (string file in new[] { string.Empty, Path.Combine(directory, "Gone.spf"), spf, xml })
                {
                    Assert.Equal(ErrorTypes.ProjectFileLoadErrorText, Assert.Throws<MeldaRoError>(() => ProjectFile.Load(file)).ErrorType);
                }
            }
            finally
            {
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void TagNamesExportedAsCsvAndImportedBackKeepASemicolonAndAQuote()
        {
            // The Tags view's export and import (TagsViewHeader): the project's registry renames the items found by their id.
            // A tag that ends in a quote is written as 1/2""" (a doubled quote, then the closing one).
            Station station = LibraryProject.NewProject().CurrentStation;
            station.TagName = "Valve; 1/2\"";
            string file = Path.GetTempFileName();
            try
            {
                Project.CurrentProject.Registry.Export(file);
                station.TagName = "Press";
                Project.CurrentProject.Registry.Import(file);
                Assert.Equal("Valve; 1/2\"", station.TagName);

                // A line written with tabs (as a spreadsheet copies it) separates as well.
                File.WriteAllLines(file, new[] { "Id;SystemName;ElementType;TagName", station.Id + "\tS1\tStation\tGate" });
                Project.CurrentProject.Registry.Import(file);
                Assert.Equal("Gate", station.TagName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheFrontPageOfAProjectIsReadBackWhenTheProjectIsOpened()
        {
            // The project file that Project.SaveProject saves (GetProjectFile), opened as GuiData.LoadProject does. A front
            // page without a logo keeps the blank one.
            Project project = LibraryProject.NewProject();
            project.ReportFrontPageSettings.Company.Content = "Meyer";
            byte[] content = project.GetProjectFile("Press.spf").GetBinaryContent();

            var read = new Project(ProjectFile.FromBinary(content)).ReportFrontPageSettings;
            Assert.Equal("Meyer", read.Company.Content);
            Assert.False(read.HasImage);
            Assert.NotEmpty(read.Image);
        }

        [Fact]
        public void ADummyModuleExportedAndImportedIntoAnotherGivesTheSameSettings()
        {
            // The dummy module's Export and Import buttons (DummyUserControl) on modules made from the library.
            Station station = LibraryProject.NewProject().CurrentStation;
            station.AddItem(LibraryProject.Item<IConfigurationItem>("1001"));
            var dummy = LibraryProject.Item<DummyModuleViewModel>("1104");
            station.AddItem(dummy);
            dummy.HardwarePart = "Spare slot";
            dummy.ArticleNumber = "4711-0815";
            var other = LibraryProject.Item<DummyModuleViewModel>("1104");
            station.AddItem(other);

            string file = Path.GetTempFileName();
            try
            {
                dummy.Export(file);
                other.Import(file);
                Assert.Equal("Spare slot", other.HardwarePart);
                Assert.Equal("4711-0815", other.ArticleNumber);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
