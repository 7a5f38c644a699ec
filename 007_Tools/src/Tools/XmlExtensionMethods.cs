using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Ionic.Zlib;
using MeldaRo.Tools.Safe;

namespace MeldaRo.Tools
{
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public static class XmlExtensionMethods
    {
        /// <summary>
        /// Compresses the given element to a new element and returns that. The original will be compressed into a compressed
        /// string what will be the inner value of the new element.
        /// The Original element gets copied into the newone including it's name but not it's parent etc.
        /// </summary>
        /// <param name="element">Element to got compressed</param>
        /// <returns>New xml element holding the compressed element as string</returns>
        public static XElement Compress(this XElement element)
        {
            // The whole element is serialized, including its name and attributes, so Decompress
            // can rebuild it with XElement.Parse. The returned element keeps only the name.
            var bytes = Encoding.UTF8.GetBytes(element.ToString());
            byte[] result;
            using (var output = new MemoryStream())
            {
                // The ZlibStream must be disposed before ToArray so the last compressed block and
                // the zlib trailer reach output.
                using (var deflateStream = new ZlibStream(output, CompressionMode.Compress, CompressionLevel.BestCompression))
                {
                    deflateStream.Write(bytes, 0, bytes.Length);
                }

                result = output.ToArray();
            }

            // Base64 keeps the binary result valid as XML text.
            return new XElement(element.Name, Convert.ToBase64String(result));
        }

        /// <summary>
        /// Compresses the given element and all children within it. The Compressed elements will have the same name as the one
        /// given before.
        /// </summary>
        /// <param name="root">rootnode that gets searched if elements are inside</param>
        /// <param name="elementName">Element name for searching</param>
        public static void CompressAllElements(this XContainer root, string elementName)
        {
            // Replacements are appended at the end of each parent, so sibling order can change.
            HandleXElements(root, elementName, Compress);
        }

        /// <summary>
        /// Compresses the given element and all children within it. After it, encrypt the resulting element containing
        /// compressed string into an encrypted element.
        /// </summary>
        /// <param name="element">XElement which will be compressed and than encrypted at once</param>
        /// <param name="key">key used for encryption</param>
        /// <returns></returns>
        public static XElement CompressEncrypt(this XElement element, byte[] key)
        {
            // Compress runs first. DecryptDecompress undoes both steps in reverse order.
            return element.Compress().Encrypt(key);
        }

        /// <summary>
        /// Decompresses all encountered elements, WHICH NEED TO BE COMPRESSED BEFORE!
        /// </summary>
        /// <param name="root">XML Document root node</param>
        /// <param name="elementName">Element name which should be searched</param>
        public static void DeCompressAllElements(this XContainer root, string elementName)
        {
            HandleXElements(root, elementName, Decompress);
        }

        /// <summary>
        /// Decompresses a given (compressed) element.
        /// </summary>
        /// <param name="element">Element to decompress</param>
        /// <returns>XML-Formatted string</returns>
        public static XElement Decompress(this XElement element)
        {
            string result;

            // Get the bytes from the Base64 String
            var inStream = new MemoryStream(Convert.FromBase64String(element.Value));

            using (var output = new MemoryStream())
            {
                using (var gzipStream = new ZlibStream(inStream, CompressionMode.Decompress, CompressionLevel.BestCompression))
                {
                    gzipStream.CopyTo(output);
                }

                // Convert the bytes to an UTF8 String and Remove original zero-padding
                result = Encoding.UTF8.GetString(output.ToArray()).TrimEnd((char)0x0);
            }

            // The payload must be one well-formed element, or XElement.Parse throws.
            return XElement.Parse(result);
        }

        /// <summary>
        /// Decrypt a given XML element which need to to be encrypted before.
        /// </summary>
        /// <param name="element">XML-Element to be decrypted</param>
        /// <param name="key">key used for decryption</param>
        /// <param name="iv">optional AES initialization vector</param>
        /// <returns>XElement</returns>
        public static XElement Decrypt(this XElement element, byte[] key, byte[] iv = null)
        {
            XElement decryptedElement;
            // Without an iv the same default as Encrypt is used, so both sides must pass the same
            // iv or both omit it.
            iv = iv ?? new byte[16];
            // These attributes stay in clear text beside the ciphertext and are added back after
            // decryption.
            IEnumerable<XAttribute> attributes = element.Attributes();

            // Create a decryptor to perform the stream transform.
            using (var cipher = new RijndaelManaged { Key = key, IV = iv, Mode = CipherMode.CBC, Padding = PaddingMode.Zeros })
            {
                // Create the streams used for decryption.
                using (var plaintext = new MemoryStream())
                {
                    // Wrap the ciphertext into a stream to use the crypto stream
                    using (var cryptostream = new CryptoStream(plaintext, cipher.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        // Write all Bytes into plaintext
                        var buf = Convert.FromBase64String(element.Value);
                        cryptostream.Write(buf, 0, buf.Length);
                    }

                    // Wrap it all together into an XElement
                    string decrypted = Encoding.UTF8.GetString(plaintext.ToArray()).Trim((char)0x0);
                    // The decrypted text holds only the element's content, because Encrypt leaves
                    // the tag out, so it is wrapped again in a tag with the original name.
                    decrypted = string.Format("<{0}>{1}</{0}>", element.Name, decrypted);
                    decryptedElement = XElement.Parse(decrypted);
                }
            }

            decryptedElement.Add(attributes);
            return decryptedElement;
        }

        /// <summary>
        /// Decrypts a given XML element which need to to be encrypted and compressed before.
        /// </summary>
        /// <param name="element">XML-Element to be decrypted and decompressed</param>
        /// <param name="key">key used for decryption</param>
        /// <returns>XML element</returns>
        public static XElement DecryptDecompress(this XElement element, byte[] key)
        {
            // Reverses CompressEncrypt: decrypt first, then decompress.
            return element.Decrypt(key).Decompress();
        }

        /// <summary>
        /// Encrypts a given XML Element, wrapped as a string with current content is.
        /// </summary>
        /// <param name="element">XML-Element to be encrypted</param>
        /// <param name="key">key used for encryption</param>
        /// <param name="iv">optional AES initialization vector</param>
        /// <returns>XElement with a encrypted base64 string as inner value</returns>
        public static XElement Encrypt(this XElement element, byte[] key, byte[] iv = null)
        {
            iv = iv ?? new byte[16];

            // Store all Attributes, because they will lost by SetValue()
            StringBuilder xmlElements = new StringBuilder();
            // Only child nodes are encrypted, each on its own line. The element's name and
            // attributes remain outside in clear text.
            foreach (XNode node in element.Nodes())
            {
                xmlElements.AppendLine(node.ToString());
            }

            IEnumerable<XAttribute> attributes = element.Attributes();

            // Convert the whole node with all sub-elements to bytes
            var plainTextBytes = Encoding.UTF8.GetBytes(xmlElements.ToString());

            string encryptedElement;
            using (var cipher = new RijndaelManaged { Key = key, IV = iv, Mode = CipherMode.CBC, Padding = PaddingMode.Zeros })
            {
                // Create the streams used for encryption.
                using (var ciphertext = new MemoryStream())
                {
                    // Wrap the ciphertext into a stream to use the crypto stream
                    using (var cryptostream = new CryptoStream(ciphertext, cipher.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        // Write all Bytes into ciphertext
                        cryptostream.Write(plainTextBytes, 0, plainTextBytes.Length);
                    }

                    // Add the whole ciphered element as a new inner value
                    string crypted = Convert.ToBase64String(ciphertext.ToArray());
                    // These line breaks only format the text. Convert.FromBase64String in Decrypt
                    // ignores whitespace.
                    encryptedElement = Environment.NewLine + crypted + Environment.NewLine;
                }
            }

            // Setting Value replaces all content with a single text node.
            var newElement = new XElement(element.Name) {Value = encryptedElement};

            newElement.Add(attributes);
            return newElement;
        }

        /// <summary>
        /// Returns the string representation of a generated signature in Base64 of the given element. The signature is the SHA256
        /// hash of the trimmed element value.
        /// </summary>
        /// <param name="element">Element which has to be hashed. The value needs to be trimmed and otherwise not whitespace-modified.</param>
        /// <returns>Base64-encoded SHA256 hash of the given element string</returns>
        public static string GetBase64Signature(this XElement element)
        {
            return Convert.ToBase64String(element.GetSignature());
        }

        /// <summary>
        /// Returns the SHA256 signature of the given XML element within a byte array
        /// </summary>
        /// <param name="element">Element which has to be hashed. The value needs to be trimmed and otherwise not whitespace-modified.</param>
        /// <returns>Bytearray containing SHA256 hash of the given element string</returns>
        public static byte[] GetSignature(this XElement element)
        {
            // Only the trimmed text content is hashed. Names, attributes and outer whitespace do
            // not count, e.g. <a> x </a> and <b>x</b> hash alike.
            var elementAsBytes = Encoding.UTF8.GetBytes(element.Value.Trim());
            return SHA256.Create().ComputeHash(elementAsBytes, 0, elementAsBytes.Length);
        }

        /// <summary>
        /// objectToSet is left unchanged when the attribute is missing, so callers set their
        /// default beforehand.
        /// </summary>
        public static void SetToValueIfAttributeIsPresent([NotNull] this XElement element, string attributeName, ref string objectToSet)
        {
            XAttribute xAttribute = element.Attributes().FirstOrDefault(a => a.Name == attributeName);

            if (xAttribute != null)
            {
                string xmlAttribute = xAttribute.Value;
                objectToSet = xmlAttribute;
            }
        }

        public static void SetToValueIfAttributeIsPresent([NotNull] this XElement element, string attributeName, ref bool objectToSet)
        {
            XAttribute xAttribute = element.Attributes().FirstOrDefault(a => a.Name == attributeName);

            if (xAttribute != null)
            {
                string xmlAttribute = xAttribute.Value;
                // Accepts "true" or "false" in any letter case. Other text, including "1", throws
                // FormatException.
                objectToSet = Convert.ToBoolean(xmlAttribute);
            }
        }

        public static void SetToValueIfAttributeIsPresent([NotNull] this XElement element, string attributeName, ref int objectToSet)
        {
            XAttribute xAttribute = element.Attributes().FirstOrDefault(a => a.Name == attributeName);

            if (xAttribute != null)
            {
                string xmlAttribute = xAttribute.Value;
                // Non-numeric text throws FormatException, and values outside the int range throw
                // OverflowException.
                objectToSet = Convert.ToInt32(xmlAttribute);
            }
        }

        public static void SetToValueIfAttributeIsPresent(
            [NotNull] this XElement element,
            string attributeName,
            ref UserConfiguration.CheckForUpdatesInterval objectToSet)
        {
            XAttribute xAttribute = element.Attributes().FirstOrDefault(a => a.Name == attributeName);

            if (xAttribute != null)
            {
                string xmlAttribute = xAttribute.Value;
                // The number is cast without a range check, so an undefined number becomes an
                // unnamed enum value.
                objectToSet = (UserConfiguration.CheckForUpdatesInterval)Convert.ToInt32(xmlAttribute);
            }
        }

        [SuppressMessage("ReSharper", "PossibleInvalidOperationException")]
        public static void SetToValueIfAttributeIsPresent([NotNull] this XElement element, string attributeName, ref UserConfiguration.ProxyUsage objectToSet)
        {
            XAttribute xAttribute = element.Attributes().FirstOrDefault(a => a.Name == attributeName);

            if (xAttribute != null)
            {
                string xmlAttribute = xAttribute.Value;
                objectToSet = (UserConfiguration.ProxyUsage)Convert.ToInt32(xmlAttribute);
            }
        }

        private static void HandleXElements(XContainer root, string elementName, Func<XElement, XElement> function)
        {
            // ToList takes the matches first, because the loop adds and removes elements, which
            // would break live enumeration of Descendants.
            foreach (XElement element in root.Descendants(elementName).ToList())
            {
                XElement newXml = function(element);

                // Add the new XML structure to the old one in place of the unformatted string
                if (element.Parent != null)
                {
                    element.Parent.Add(newXml);
                }
                else
                {
                    // Parent is null for a document's root element, so calling this on an
                    // XDocument whose root has elementName throws here.
                    throw new MeldaRoException("element {0} has no parent!", element.Name);
                }

                // Delete the old unformatted string
                element.Remove();
            }
        }
    }
}
