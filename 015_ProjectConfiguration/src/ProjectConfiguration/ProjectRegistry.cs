using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MeldaRo.ObjectRepository.Interfaces;
using MeldaRo.ProjectConfiguration.Interfaces.Configuration;

namespace MeldaRo.ProjectConfiguration
{
    /// <summary>
    /// The tag list of a project (<see cref="Project.Registry"/>): the configuration items that carry a tag name, each
    /// registered for the views it is used in (<see cref="Register"/>/<see cref="Remove"/> act on the current project).
    /// <see cref="Export"/> writes it as CSV (Id;SystemName;ElementType;TagName, each field in quotes), <see cref="Import"/> reads such a
    /// file back and renames the items found by their id.
    /// </summary>
    public sealed class ProjectRegistry
    {
        private const string CsvHeader = "Id;SystemName;ElementType;TagName";

        private readonly Dictionary<IConfigurationItem, List<ViewType>> myItems = new Dictionary<IConfigurationItem, List<ViewType>>();

        public static void Register(IConfigurationItem item, ViewType viewType = ViewType.Tags)
        {
            var registry = Project.CurrentProject?.Registry;
            if (registry == null || item == null)
            {
                return;
            }

            if (!registry.myItems.TryGetValue(item, out List<ViewType> views))
            {
                views = new List<ViewType>();
                registry.myItems.Add(item, views);
            }
            if (!views.Contains(viewType))
            {
                views.Add(viewType);
            }
        }

        public static void Remove(IConfigurationItem item, ViewType viewType = ViewType.Tags)
        {
            var registry = Project.CurrentProject?.Registry;
            if (registry == null || item == null || !registry.myItems.TryGetValue(item, out List<ViewType> views))
            {
                return;
            }

            views.Remove(viewType);
            if (views.Count == 0)
            {
                registry.myItems.Remove(item);
            }
        }

        /// <summary>
        /// The registered items, ordered by their id.
        /// </summary>
        public IList<IConfigurationItem> Items
        {
            get { return myItems.Keys.OrderBy(item => item.Id).ToList(); }
        }

        public void Export(string fileName)
        {
            var stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(CsvHeader);
            foreach (var item in myItems.Keys.OrderBy(item => item.Id))
            {
                stringBuilder.AppendLine(ToCsvLine(item.Id, (item as ConfigurationItemBase)?.SystemName, item.ElementType, item.TagName));
            }
            File.WriteAllText(fileName, stringBuilder.ToString(), Encoding.UTF8);
        }

        public void Import(string fileName)
        {
            foreach (var line in File.ReadAllLines(fileName, Encoding.UTF8).Skip(1))
            {
                var splitted = SplitCsvLine(line);
                if (splitted.Length < 4 || !int.TryParse(splitted[0], out int id))
                {
                    continue;
                }

                var item = myItems.Keys.FirstOrDefault(registered => registered.Id == id);
                if (item != null && item.IsTagNameEditable && item.TagName != splitted[3])
                {
                    item.TagName = splitted[3];
                }
            }
        }

        /// <summary>A line of the CSV: each field in quotes, a quote in it doubled, so that a ';' in a tag name stays in its field.</summary>
        public static string ToCsvLine(params object[] fields)
        {
            return string.Join(";", fields.Select(field => "\"" + Convert.ToString(field).Replace("\"", "\"\"") + "\""));
        }

        /// <summary>The fields of a CSV line, separated by ';' or tab outside quotes ("" in quotes is a quote).</summary>
        public static string[] SplitCsvLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append(c);
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (!quoted && (c == ';' || c == '\t'))
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }
    }
}
