/*
 * Serializes an object to an XML file with a CEHZ doctype, then appends two trailing XML comments.
 * Write serializes into memory, writes the text to disk, appends a line with the time, assembly
 * version and OS details, and finally appends a SHA-256 hash of the file text. Because the hash is
 * computed after the version line is written, it covers that line but not itself. Any exception is
 * logged, reported in a message box, and turned into a null return instead of the file name.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Windows;

namespace WeldeTia.XML
{
    public class XmlWriter
    {
        private static void AppendCheckSum(string file)
        {
            string text = File.ReadAllText(file);
            HashAlgorithm sha256 = new SHA256Managed();
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            // Hashes the UTF-8 bytes of the file text as read back, including the previously
            // appended version comment.
            sha256.TransformFinalBlock(bytes, 0, bytes.Length);
            // Uppercase hex with dashes stripped, so the 32-byte hash becomes 64 characters inside
            // an XML comment.
            File.AppendAllText(file, Environment.NewLine + "<!-- " + BitConverter.ToString(sha256.Hash).Replace("-", string.Empty) + " -->", Encoding.UTF8);
        }

        private static void AppendTimeAndVersion(string file)
        {
            // WMI query for the OS caption; if it yields no row, the null prints as empty text in
            // the formatted comment.
            object os_version = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Caption")).FirstOrDefault();
            var assembly = Assembly.GetExecutingAssembly();
            // ToString(4) always prints all four parts, for example 1.2.0.0.
            string version = assembly.GetName().Version.ToString(4);
            File.AppendAllText(file, string.Format("{0}<!-- {1}, {2}, {3}, {4} -->", Environment.NewLine, DateTime.Now.ToString(), version, os_version, Environment.OSVersion.VersionString));
        }

        private static string VersionTime
        {
            get
            {
                object os_version = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Caption")).FirstOrDefault();
                var assembly = Assembly.GetExecutingAssembly();
                string version = assembly.GetName().Version.ToString(4);
                return string.Format("{0}<!-- {1}, {2}, {3}, {4} -->", Environment.NewLine, DateTime.Now.ToString(), version, os_version, Environment.OSVersion.VersionString);
            }
        }

        public static string Write<T>(T objectToSerialize, string fileName, XmlDoctype doctype)
        {
            try
            {
                var stream = new MemoryStream();
                var writer = System.Xml.XmlWriter.Create(stream, new XmlWriterSettings() { Indent = true, Encoding = Encoding.UTF8 });
                // The DTD system identifier is the name of the given XmlDoctype value.
                writer.WriteDocType("CEHZ", "-//CEHZ Mapping DTD 1.0//EN", doctype.ToString(), null);
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                // An empty prefix and namespace stop XmlSerializer from adding its default xsi and
                // xsd namespace declarations to the root element.
                ns.Add("", "");
                // Uses the runtime type, so a derived object is serialized with its own members.
                XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType());
                serializer.Serialize(writer, objectToSerialize, ns);

                // Rewinds the memory stream so the reader starts at the beginning of the
                // serialized XML.
                stream.Position = 0;
                File.WriteAllText(fileName, new StreamReader(stream).ReadToEnd());
                AppendTimeAndVersion(fileName);
                // Must run after the version line, since the checksum is taken over everything
                // already in the file.
                AppendCheckSum(fileName);
                writer.Close();
                stream.Dispose();
                return fileName;
            }
            catch (Exception e)
            {
                Log.Exception(e);
                MessageBox.Show("Pri generovaní XML sôboru nastala chyba", "Generovanie XML", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Callers receive null on failure and must check for it before using the path.
                return null;
            }
        }
    }

}
