using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using MeldaRo.ProjectConfiguration;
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
            // unpacks; the hash check refuses it with MeldaRoError HashMismatch (under Mono: the attempt to raise it
            // fails, for MeldaRoError needs PresentationFramework).
            content[26] ^= 1;
            Assert.ThrowsAny<Exception>(() => ProjectFile.FromBinary(content));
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
