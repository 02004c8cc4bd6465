using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace TalteNix.Core.Configuration
{
    /// <summary>
    /// Reads and writes settings in an XML document. Setting paths are XPath expressions relative
    /// to the root element, e.g. <c>UnitConversions/Category[@Name='Distance']</c>.
    /// </summary>
    public class XmlFileHandler
    {
        private readonly bool saveToFile;
        private readonly string rootName;
        private XmlDocument document;
        private string fileName;

        private XmlFileHandler(bool saveToFile, string rootName)
        {
            this.saveToFile = saveToFile;
            this.rootName = rootName;
        }

        /// <summary>
        /// Loads the file; a missing or unreadable file throws here. With saveToFile every write
        /// is saved back to the file.
        /// </summary>
        public static XmlFileHandler FromFile(string file, bool saveToFile, string rootName)
        {
            var handler = new XmlFileHandler(saveToFile, rootName);
            handler.ReloadFromFile(file);
            return handler;
        }

        /// <summary>
        /// Loads the stream; with saveToFile false, writes change only the loaded document.
        /// </summary>
        public static XmlFileHandler FromStream(Stream stream, bool saveToFile, string rootName)
        {
            var handler = new XmlFileHandler(saveToFile, rootName);
            handler.Load(stream);
            return handler;
        }

        /// <summary>
        /// Rereads the document from the file, dropping unsaved changes.
        /// </summary>
        public void ReloadFromFile(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                Load(stream);
            }
            fileName = file;
        }

        private void Load(Stream stream)
        {
            var loaded = new XmlDocument();
            loaded.Load(stream);
            if (loaded.DocumentElement == null || loaded.DocumentElement.Name != rootName)
            {
                throw new XmlException($"The root element must be <{rootName}>.");
            }
            document = loaded;
        }

        private XmlElement Root => document.DocumentElement;

        /// <summary>
        /// Returns a path for each element at the path that carries the attribute (or a child
        /// element) of that name; each returned path selects that element and names the attribute.
        /// </summary>
        public string[] GetPaths(string path, string attributeName)
        {
            var result = new List<string>();
            foreach (XmlElement element in Root.SelectNodes(path).OfType<XmlElement>())
            {
                string found = element.HasAttribute(attributeName)
                    ? $"{path}[@{attributeName}={Literal(element.GetAttribute(attributeName))}]"
                    : element[attributeName] != null ? $"{path}[{attributeName}]" : null;
                if (found != null && !result.Contains(found))
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Reads the attribute of the first element at the path, or the default when either is absent.
        /// </summary>
        public T ReadValue<T>(string settingPath, string valueAttributeName, T defaultValue) where T : IConvertible
        {
            var element = Root.SelectSingleNode(settingPath) as XmlElement;
            if (element == null || !element.HasAttribute(valueAttributeName))
            {
                return defaultValue;
            }
            return FromText<T>(element.GetAttribute(valueAttributeName));
        }

        /// <summary>
        /// Writes the attribute, creating the elements of the path that are missing.
        /// </summary>
        public void WriteValue<T>(string settingPath, string valueAttributeName, T value) where T : IConvertible
        {
            CreatePath(settingPath).SetAttribute(valueAttributeName, ToText(value));
            Save();
        }

        /// <summary>
        /// Reads the text of each child element of that name; empty when absent.
        /// </summary>
        public T[] ReadValueArray<T>(string settingPath, string valueElementName) where T : IConvertible
        {
            var element = Root.SelectSingleNode(settingPath) as XmlElement;
            if (element == null)
            {
                return new T[0];
            }
            return element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == valueElementName).Select(e => FromText<T>(e.InnerText)).ToArray();
        }

        /// <summary>
        /// Replaces the child elements of that name with one for each value.
        /// </summary>
        public void WriteValueArray<T>(string settingPath, string valueElementName, T[] values) where T : IConvertible
        {
            XmlElement element = CreatePath(settingPath);
            foreach (XmlElement old in element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == valueElementName).ToList())
            {
                element.RemoveChild(old);
            }
            foreach (T value in values)
            {
                element.AppendChild(document.CreateElement(valueElementName)).InnerText = ToText(value);
            }
            Save();
        }

        /// <summary>
        /// Reads the object serialized under the path, or null when there is none.
        /// </summary>
        public T ReadClass<T>(string settingPath) where T : class
        {
            var content = (Root.SelectSingleNode(settingPath) as XmlElement)?.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (content == null)
            {
                return null;
            }
            using (var reader = new XmlNodeReader(content))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Serializes the object with XmlSerializer as the only content of the path's element.
        /// </summary>
        public void WriteClass<T>(string settingPath, T value) where T : class
        {
            var text = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
            CreatePath(settingPath).InnerXml = text.ToString();
            Save();
        }

        /// <summary>
        /// Removes every element at the path with its subelements; nothing happens when there is none.
        /// </summary>
        public void DeleteElement(string settingPath)
        {
            foreach (XmlNode node in Root.SelectNodes(settingPath).Cast<XmlNode>().ToList())
            {
                node.ParentNode.RemoveChild(node);
            }
            Save();
        }

        private XmlElement CreatePath(string settingPath)
        {
            XmlElement current = Root;
            // Steps part at each '/' that stands outside a [...] condition.
            foreach (string step in Regex.Split(settingPath, @"/(?![^\[]*\])"))
            {
                var next = current.SelectSingleNode(step) as XmlElement;
                if (next == null)
                {
                    // A step may carry one [@name='value'] condition, which the new element takes on.
                    int condition = step.IndexOf("[@", StringComparison.Ordinal);
                    next = document.CreateElement(condition < 0 ? step : step.Substring(0, condition));
                    if (condition >= 0)
                    {
                        string[] pair = step.Substring(condition + 2, step.Length - condition - 3).Split(new[] { '=' }, 2);
                        next.SetAttribute(pair[0], pair[1].Trim('\'', '"'));
                    }
                    current.AppendChild(next);
                }
                current = next;
            }
            return current;
        }

        private void Save()
        {
            if (saveToFile && fileName != null)
            {
                document.Save(fileName);
            }
        }

        private static string Literal(string value) => value.Contains("'") ? $"\"{value}\"" : $"'{value}'";

        private static string ToText<T>(T value) where T : IConvertible => value.ToString(CultureInfo.InvariantCulture);

        private static T FromText<T>(string text) where T : IConvertible
        {
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), text);
            }
            return (T)System.Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
