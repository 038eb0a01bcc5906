/*
 * Copies appSettings and connectionStrings entries from one XML config file into another and
 * rewrites the target file in place. The public entry point loads both documents and runs the two
 * section mergers in turn. Each merger overwrites matching target entries and appends new ones.
 * Target entries absent from the source are left untouched.
 */
using System.Xml;


namespace ConfigurationManagementLib
{
    public class WebConfigFileMerger
    {
        /// <summary>
        /// Both files must exist and hold well-formed XML, or Load throws before the target is
        /// changed.
        /// </summary>
        public static void MergeWebConfig(string sourceConfigPath, string targetConfigPath)
        {
            // A null resolver stops loading from fetching external resources such as DTDs or
            // entities.
            var sourceDoc = new XmlDocument { XmlResolver = null };
            sourceDoc.Load(sourceConfigPath);
            var targetDoc = new XmlDocument { XmlResolver = null };
            targetDoc.Load(targetConfigPath);

            // Each section is merged independently, so a missing appSettings section still lets
            // connection strings merge.
            MergeAppSettings(sourceDoc, targetDoc);
            MergeConnectionStrings(sourceDoc, targetDoc);

            // The target is saved even when no entry changed.
            targetDoc.Save(targetConfigPath);
        }

        private static void MergeAppSettings(XmlDocument sourceDoc, XmlDocument targetDoc)
        {
            // The "//" path takes the first appSettings element anywhere in each document.
            var sourceAppSettings = sourceDoc.SelectSingleNode("//appSettings");
            var targetAppSettings = targetDoc.SelectSingleNode("//appSettings");

            // A missing section on either side skips that section silently.
            if (sourceAppSettings == null || targetAppSettings == null)
                return;

            foreach (XmlNode node in sourceAppSettings.ChildNodes)
            {
                // Only "add" elements are copied, so comments, whitespace, "remove" and "clear"
                // nodes are ignored.
                if (node.NodeType == XmlNodeType.Element && node.Name == "add")
                {
                    var sourceElement = (XmlElement)node;
                    var key = sourceElement.GetAttribute("key");
                    var value = sourceElement.GetAttribute("value");

                    // For example, source A=1 and target A=0, B=2 gives target A=1, B=2, with
                    // other attributes on A kept.
                    var existingNode = (XmlElement)targetAppSettings.SelectSingleNode($"add[@key='{key}']");
                    if (existingNode != null)
                    {
                        existingNode.SetAttribute("value", value);
                    }
                    else
                    {
                        // Unmatched keys are appended at the end of the target section.
                        var newNode = targetDoc.CreateElement("add");
                        newNode.SetAttribute("key", key);
                        newNode.SetAttribute("value", value);
                        targetAppSettings.AppendChild(newNode);
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as MergeAppSettings, but entries match on "name" and only "connectionString"
        /// is copied.
        /// </summary>
        private static void MergeConnectionStrings(XmlDocument sourceDoc, XmlDocument targetDoc)
        {
            var sourceConnectionStrings = sourceDoc.SelectSingleNode("//connectionStrings");
            var targetConnectionStrings = targetDoc.SelectSingleNode("//connectionStrings");

            if (sourceConnectionStrings == null || targetConnectionStrings == null)
                return;

            foreach (XmlNode node in sourceConnectionStrings.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == "add")
                {
                    var sourceElement = (XmlElement)node;
                    var name = sourceElement.GetAttribute("name");
                    var connectionString = sourceElement.GetAttribute("connectionString");

                    // Other attributes on an existing entry, such as providerName, are kept as
                    // they are.
                    var existingNode = (XmlElement)targetConnectionStrings.SelectSingleNode($"add[@name='{name}']");
                    if (existingNode != null)
                    {
                        existingNode.SetAttribute("connectionString", connectionString);
                    }
                    else
                    {
                        var newNode = targetDoc.CreateElement("add");
                        newNode.SetAttribute("name", name);
                        newNode.SetAttribute("connectionString", connectionString);
                        targetConnectionStrings.AppendChild(newNode);
                    }
                }
            }
        }

    }
}
