using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ElsaRix.Configuration.LegacyMfaServer
{
    /// <summary>
    /// Reads and edits the key/value items of a .config file's sections, e.g.
    /// &lt;appSettings&gt;&lt;add key="…" value="…"/&gt;. Edits stay in memory until SaveXmlChanges.
    /// Messages of failed edits start with "ERROR" for faults; a missing key says "does not exist".
    /// </summary>
    public class ConfigurationFileParser
    {
        private string _path;
        private XmlDocument _document;

        public void SetConfiguration(string configFilePath)
        {
            _path = configFilePath;
            _document = new XmlDocument { PreserveWhitespace = true };
            _document.Load(configFilePath);
        }

        /// <summary>
        /// Reads the items of a section by their key and value attributes. Returns false, with
        /// null dictionaries, when the section is not in the file; paths maps each key to the
        /// XPath of its element.
        /// </summary>
        public bool GetSectionSetting(string sectionXPath, string keyAttribute, string valueAttribute,
            out Dictionary<string, string> values, out Dictionary<string, string> paths)
        {
            values = null;
            paths = null;
            var section = _document.SelectSingleNode(sectionXPath);
            if (section == null)
                return false;
            values = new Dictionary<string, string>();
            paths = new Dictionary<string, string>();
            foreach (XmlNode node in section.ChildNodes)
            {
                var key = node.Attributes?[keyAttribute]?.Value;
                if (node.NodeType != XmlNodeType.Element || key == null)
                    continue;
                values[key] = node.Attributes[valueAttribute]?.Value;
                paths[key] = $"{sectionXPath}/{node.Name}[@{keyAttribute}='{key}']";
            }
            return true;
        }

        /// <summary>
        /// Copies the file to "name.yyyyMMddHHmmss.bak" beside it.
        /// </summary>
        public void CopyXmlToBackup(string configFilePath)
        {
            File.Copy(configFilePath, configFilePath + "." + DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak", true);
        }

        /// <summary>
        /// Adds an &lt;add&gt; element with the key, the value and any further attributes; fails when
        /// the key is already there.
        /// </summary>
        public bool AddXmlItem(string sectionXPath, string keyAttribute, string valueAttribute,
            Dictionary<string, string> otherAttributes, string key, string value, out string message)
        {
            var section = _document.SelectSingleNode(sectionXPath);
            if (section == null)
            {
                message = $"ERROR: section {sectionXPath} not found in {_path}";
                return false;
            }
            if (FindItem(section, keyAttribute, key) != null)
            {
                message = $"Key {key} already exists in {sectionXPath}";
                return false;
            }
            var element = _document.CreateElement("add");
            element.SetAttribute(keyAttribute, key);
            element.SetAttribute(valueAttribute, value);
            if (otherAttributes != null)
                foreach (var attribute in otherAttributes)
                    element.SetAttribute(attribute.Key, attribute.Value);
            section.AppendChild(element);
            message = $"Key {key} added to {sectionXPath}";
            return true;
        }

        /// <summary>
        /// Sets the value (and any further attributes) of an existing key.
        /// </summary>
        public bool UpdateXmlItem(string sectionXPath, string keyAttribute, string valueAttribute,
            Dictionary<string, string> otherAttributes, string key, string value, out string message)
        {
            var section = _document.SelectSingleNode(sectionXPath);
            if (section == null)
            {
                message = $"ERROR: section {sectionXPath} not found in {_path}";
                return false;
            }
            var element = FindItem(section, keyAttribute, key);
            if (element == null)
            {
                message = $"Key {key} does not exist in {sectionXPath}";
                return false;
            }
            element.SetAttribute(valueAttribute, value);
            if (otherAttributes != null)
                foreach (var attribute in otherAttributes)
                    element.SetAttribute(attribute.Key, attribute.Value);
            message = $"Key {key} updated in {sectionXPath}";
            return true;
        }

        public bool RemoveXmlItem(string sectionXPath, string keyAttribute, string key, out string message)
        {
            var section = _document.SelectSingleNode(sectionXPath);
            var element = section == null ? null : FindItem(section, keyAttribute, key);
            if (element == null)
            {
                message = $"Key {key} does not exist in {sectionXPath}";
                return false;
            }
            section.RemoveChild(element);
            message = $"Key {key} removed from {sectionXPath}";
            return true;
        }

        public void SaveXmlChanges()
        {
            _document.Save(_path);
        }

        private static XmlElement FindItem(XmlNode section, string keyAttribute, string key)
        {
            foreach (XmlNode node in section.ChildNodes)
                if (node is XmlElement element && element.GetAttribute(keyAttribute) == key)
                    return element;
            return null;
        }
    }
}
