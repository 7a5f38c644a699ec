using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Ionic.Zlib;
using MeldaRo.ProjectConfiguration.Target.Sdo;

namespace MeldaRo.Tools
{
    /// <summary>
    /// A whole project as one piece: its configuration XML (the element Project.GetConfiguration builds), the hash of that
    /// XML, the device's verified token and the file name. The binary content is both the .spf file and the project blob
    /// on the device (SdoTypes.ProjectConfig); a file named *.xml holds the bare configuration XML instead (no token).
    /// Binary layout, little endian as BinaryWriter writes it:
    ///   4 bytes  "SPF1" (format and its version)
    ///   string   file name (BinaryWriter string: 7-bit encoded length, UTF-8)
    ///   string   verified token (VerifiedToken.ToBase64String; carried as it is, never made here)
    ///   int32 n, n bytes  hash: SHA-256 of the configuration XML as UTF-8 without formatting (see GetHash)
    ///   int32 n, n bytes  that XML, zlib-compressed (Ionic.Zlib)
    /// Reading checks the first 4 bytes (ProjectFileVersionError) and the hash against the XML (HashMismatch).
    /// </summary>
    public sealed class ProjectFile
    {
        private static readonly byte[] Signature = Encoding.ASCII.GetBytes("SPF1");

        private readonly byte[] myContent;

        private ProjectFile(byte[] content, XElement configuration)
        {
            myContent = content;
            Configuration = configuration;
            Hash = ComputeHash(content);
            StationCrcs = configuration.Descendants("Station").Select(GetStationCrc).ToArray();
        }

        public XElement Configuration { get; }

        public string Filename { get; set; }

        public byte[] Hash { get; }

        /// <summary>The checksum of each station's target configuration (Station/Target/Checksum), 0 where it has none.</summary>
        public IReadOnlyList<uint> StationCrcs { get; }

        public VerifiedToken VerifiedToken { get; } = new VerifiedToken();

        public static ProjectFile FromConfiguration(XElement configuration)
        {
            return new ProjectFile(GetContent(configuration), configuration);
        }

        /// <exception cref="MeldaRoError">The content is not a project file of this format, or its hash does not match.</exception>
        public static ProjectFile FromBinary(byte[] binaryData)
        {
            using (var reader = new BinaryReader(new MemoryStream(binaryData), Encoding.UTF8))
            {
                if (!reader.ReadBytes(Signature.Length).SequenceEqual(Signature))
                {
                    Fail(ErrorTypes.ProjectFileVersionError);
                }
                string filename = reader.ReadString();
                string token = reader.ReadString();
                byte[] hash = reader.ReadBytes(reader.ReadInt32());
                byte[] content = ZlibStream.UncompressBuffer(reader.ReadBytes(reader.ReadInt32()));
                if (!ComputeHash(content).SequenceEqual(hash))
                {
                    Fail(ErrorTypes.HashMismatch);
                }
                var file = new ProjectFile(content, XElement.Parse(Encoding.UTF8.GetString(content), LoadOptions.PreserveWhitespace)) { Filename = filename };
                file.VerifiedToken.FromBase64String(token);
                return file;
            }
        }

        /// <summary>Opens a project file: the binary format, or the configuration XML if the name ends in .xml.</summary>
        /// <exception cref="MeldaRoError">The file cannot be read (ProjectFileLoadErrorText), or see <see cref="FromBinary"/>.</exception>
        public static ProjectFile Load(string filename)
        {
            ProjectFile file = null;
            try
            {
                file = IsXml(filename) ? FromConfiguration(XElement.Load(filename)) : FromBinary(File.ReadAllBytes(filename));
            }
            catch (Exception exception) when (!(exception is MeldaRoError))
            {
                Fail(exception, ErrorTypes.ProjectFileLoadErrorText, filename);
            }
            file.Filename = filename;
            return file;
        }

        public static byte[] GetHash(XElement configuration)
        {
            return ComputeHash(GetContent(configuration));
        }

        public byte[] GetBinaryContent()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    byte[] compressed = ZlibStream.CompressBuffer(myContent);
                    writer.Write(Signature);
                    writer.Write(Filename ?? string.Empty);
                    writer.Write(VerifiedToken.ToBase64String());
                    writer.Write(Hash.Length);
                    writer.Write(Hash);
                    writer.Write(compressed.Length);
                    writer.Write(compressed);
                }
                return stream.ToArray();
            }
        }

        /// <summary>Writes the binary content, or the configuration XML if the name ends in .xml.</summary>
        /// <exception cref="IOException">An I/O error occurs, or the file exists and <paramref name="overwrite"/> is false.</exception>
        public void Save(string filename, bool overwrite)
        {
            using (var stream = new FileStream(filename, overwrite ? FileMode.Create : FileMode.CreateNew))
            {
                if (IsXml(filename))
                {
                    Configuration.Save(stream);
                }
                else
                {
                    byte[] content = GetBinaryContent();
                    stream.Write(content, 0, content.Length);
                }
            }
        }

        // The configuration XML as it is hashed and stored: UTF-8, without formatting.
        private static byte[] GetContent(XElement configuration)
        {
            return Encoding.UTF8.GetBytes(configuration.ToString(SaveOptions.DisableFormatting));
        }

        private static byte[] ComputeHash(byte[] content)
        {
            using (var sha256 = SHA256.Create())
            {
                return sha256.ComputeHash(content);
            }
        }

        private static uint GetStationCrc(XElement station)
        {
            string checksum = station.Element("Target")?.Element("Checksum")?.Value;
            return checksum == null ? 0 : BitConverter.ToUInt32(Convert.FromBase64String(checksum), 4);
        }

        private static bool IsXml(string filename)
        {
            return string.Equals(Path.GetExtension(filename), ".xml", StringComparison.OrdinalIgnoreCase);
        }

        // Apart, so that reading a good file does not load MeldaRoError and its resources.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Fail(ErrorTypes error)
        {
            MeldaRoError.Throw(error);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Fail(Exception exception, ErrorTypes error, string filename)
        {
            MeldaRoError.Throw(exception, error, filename);
        }
    }
}
