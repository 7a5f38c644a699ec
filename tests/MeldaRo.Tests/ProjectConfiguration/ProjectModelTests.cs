using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using MeldaRo.ObjectRepository;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration;
using MeldaRo.ProjectConfiguration.Target;
using MeldaRo.Tools;
using Xunit;

namespace MeldaRo.Tests.ProjectConfiguration
{
    // Every 015 view model derives from ConfigurationItemBase, which Mono cannot load (its UI element field is a
    // PresentationFramework type); these tests take the parts of the jobs below it.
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
        public void ADateWrittenUnderOneCultureReadsBackUnderAnother()
        {
            // As a project note's time goes into the project (ConfigurationItemBase: PropertyGetter) and comes back.
            var written = new Dated { Time = new DateTime(2024, 12, 25, 14, 30, 5, DateTimeKind.Local) };
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                XElement element = PropertyGetter.GetXmlConfig(written, "Properties");
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                var read = new Dated();
                new PropertySetter(typeof(Dated), element).SetProperties(read);
                Assert.Equal(written.Time, read.Time);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ATagCsvLineKeepsASemicolonInATagName()
        {
            // ProjectRegistry.Export writes each item so, Import splits the line back (a tab separates as well).
            string line = ProjectRegistry.ToCsvLine(7, "S1", "Input", "Door; \"left\"");
            Assert.Equal(new[] { "7", "S1", "Input", "Door; \"left\"" }, ProjectRegistry.SplitCsvLine(line));
            Assert.Equal(new[] { "7", "S1", "Input", "Door" }, ProjectRegistry.SplitCsvLine("7\tS1;Input;Door"));
        }

        [Fact]
        public void TheFrontPageAProjectWritesIsReadBackUnderTheTagProjectReads()
        {
            // Project.GetConfiguration adds ReportFrontPageSettings.Configuration; Project(ProjectFile) reads the element
            // ConfigurationFileTagNames.FrontPageSettigs. A front page without a logo keeps the blank one.
            var settings = new ReportFrontPageSettings();
            settings.Company.Content = "Meyer";
            var project = new XElement("Configuration", settings.Configuration);

            var read = new ReportFrontPageSettings { Configuration = project.Element(ConfigurationFileTagNames.FrontPageSettigs) };
            Assert.Equal("Meyer", read.Company.Content);
            Assert.False(read.HasImage);
            Assert.NotEmpty(read.Image);
        }

        // An item with a date, as ProjectDescriptionViewModel.Note has one.
        private sealed class Dated
        {
            [SerializationType]
            public DateTime Time { get; set; }
        }

        [Fact]
        public void APasswordIsCheckedAgainstItsSha256AsTheControllerStoresIt()
        {
            // UserConfigurationViewModel keeps Encryption.GetHash(password) and checks a login with IsPasswordCorrect;
            // the login panel sends the same hash to the controller, which holds SHA-256 of the UTF-8 password.
            byte[] hash = Encryption.GetHash("Passwört");
            Assert.Equal("AB6980FD9356DD4B5364C024EF4807E50A1E7B131A0CC299DC1BB04F31A5FC3C", BitConverter.ToString(hash).Replace("-", ""));

            Assert.True(Encryption.IsPasswordCorrect(hash, "Passwört"));
            Assert.False(Encryption.IsPasswordCorrect(hash, "passwört"));
            Assert.False(Encryption.IsPasswordCorrect(hash, string.Empty));
            // A library without password (ItemFactoryLibrary) holds the hash of the empty one.
            Assert.True(Encryption.IsPasswordCorrect(Encryption.GetHash(string.Empty), Encryption.GetHash(string.Empty)));
            Assert.False(Encryption.IsPasswordCorrect(hash, Encryption.GetHash(string.Empty)));
        }

        [Fact]
        public void ADummyModuleFileExportedAndImportedBackGivesTheSameSettings()
        {
            // DummyModuleViewModel.Export and Import step by step (the view model is a ConfigurationItemBase): its
            // GuiConfiguration and icon under the element type, compressed, then encrypted with the vendor's key and signed.
            byte[] key = SHA256.Create().ComputeHash(ProjectCrc.Instance.Vendor);
            var settings = new XElement("DummyModule", new XAttribute("Class", "DummyModuleViewModel"),
                new XElement("Properties", new XAttribute("TagName", "Spare slot")),
                new XElement("UserDocumentation", new XCData("Keep <free>")));
            XElement export = new XElement("DummyModule", settings, new XElement("Image", "iVBORw0K"));
            export.CompressAllElements("DummyModule");
            export = export.Encrypt(key);
            Assert.Empty(export.Elements());

            string file = Path.GetTempFileName();
            try
            {
                XDocumentPortal.Save(file, new XDocument(export));

                // Import: decrypt first, then decompress.
                XElement import = XDocumentPortal.Load(file).Root.Decrypt(key);
                import.DeCompressAllElements("DummyModule");
                Assert.Equal("DummyModule", import.Name);
                Assert.True(XNode.DeepEquals(settings, import.Element("DummyModule")));
                Assert.Equal("iVBORw0K", import.Element("Image").Value);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
