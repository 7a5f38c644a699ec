using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using MeldaRo.Tools.Safe;
using NLog;

namespace MeldaRo.Tools
{
    public static class XDocumentPortal
    {
        // The file signature attribute name
        private const string SignatureAttributeName = "Signature";

        // The private logger
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resources are matched by full manifest name. Without an assembly, the one holding this
        /// class is searched. A missing name throws rather than returning null.
        /// </summary>
        public static Stream GetStreamFromResources(string path, Assembly assemblyToLoadFrom = null)
        {
            assemblyToLoadFrom = assemblyToLoadFrom ?? Assembly.GetExecutingAssembly();

            // Try to find requested Resource inside assembly resources
            Stream stream;
            if (assemblyToLoadFrom.GetManifestResourceNames().Contains(path))
            {
                stream = assemblyToLoadFrom.GetManifestResourceStream(path);
                // Logs from "Resources." onward. If that text is absent, IndexOf gives -1 and
                // Math.Max turns it into 0, so the whole path is logged.
                Logger.Info("Found Resource Stream {0} in assembly {1}", path.Substring(Math.Max(path.IndexOf("Resources."), 0)), assemblyToLoadFrom);
            }
            else
            {
                throw new MeldaRoException("Resource {0} not found in assembly {1}", path, assemblyToLoadFrom.FullName);
            }

            return stream;
        }

        /// <summary>
        /// Loads the file within the given path into an XDocument and checks the signature for correctness.
        /// </summary>
        /// <param name="path">Path to file which should be loaded</param>
        /// <returns>XDocument with signature removed for easy use</returns>
        public static XDocument Load(string path)
        {
            XDocument xdoc = XDocument.Load(path);
            var wasOk = false;
            if (xdoc.FirstNode is XElement)
            {
                var rootNode = xdoc.FirstNode as XElement;
                XAttribute signatureAttribute = rootNode.Attribute(SignatureAttributeName);
                if (signatureAttribute != null)
                {
                    // Revert to the status before signing
                    signatureAttribute.Remove();

                    // Check for validity of signature
                    if (signatureAttribute.Value == GetSignature(xdoc))
                    {
                        wasOk = true;
                    }
                    else
                    {
                        Logger.Error("Wrong signature found in file {0}", path);
                    }
                }
                else
                {
                    Logger.Error("No signature found in file {0}", path);
                }
            }
            else
            {
                // A comment or processing instruction ahead of the root element lands here, so
                // signed files must begin with the root element.
                Logger.Error("Invalid type [{0}] of first element in file {1}", xdoc.FirstNode.NodeType, path);
            }

            if (!wasOk)
            {
                MeldaRoError.Throw(ErrorTypes.SignatureError);
            }

            Logger.Info("Loaded signed XML file {0} successfully", path);
            return xdoc;
        }

        public static XDocument LoadFromResources(string path)
        {
            // GetCallingAssembly makes the search use the caller's assembly instead of this one.
            return XDocument.Load(GetStreamFromResources(path, Assembly.GetCallingAssembly()));
        }

        /// <summary>
        /// Takes a document and sign it for the implemented security measure and saves it to the given path.
        /// </summary>
        /// <param name="path">Target location</param>
        /// <param name="document">Document which will be signed</param>
        public static void Save(string path, XDocument document)
        {
            // A document whose first node is not an element is saved without a signature.
            if (document.FirstNode is XElement)
            {
                var rootNode = document.FirstNode as XElement;
                var signatureAttribute = rootNode.Attribute(SignatureAttributeName);
                if (signatureAttribute != null)
                {
                    signatureAttribute.Remove();
                }

                // The hash is taken after any old signature is removed, matching the state Load
                // rebuilds before comparing. Any change in the document's text changes the hash.
                rootNode.Add(new XAttribute(SignatureAttributeName, GetSignature(document)));
            }

            document.Save(path);
        }

        /// <summary>
        /// Loads a given file, hashes it and saves the document with the hash as an attribute of the root to a file at the target destination
        /// </summary>
        /// <param name="unsignedFilePath">Path to unsigned file for loading</param>
        /// <param name="signedFilePath">Path where the signed file has to to be stored</param>
        [UsedImplicitly]
        public static void Sign(string unsignedFilePath, string signedFilePath)
        {
            XDocument xdoc = XDocument.Load(unsignedFilePath);
            Save(signedFilePath, xdoc);
        }

        private static string GetSignature(XDocument document)
        {
            SHA256 sha256 = SHA256.Create();
            var md5Hash = new byte[0];
            if (document != null)
            {
                md5Hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(document.ToString()));
            }

            return Convert.ToBase64String(md5Hash);
        }
    }
}
