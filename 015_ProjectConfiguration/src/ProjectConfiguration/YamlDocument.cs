/*
 * Reads and writes a small line-based subset of YAML: top-level "section:" lines followed by
 * indented "name: value" lines, plus comment nodes that are only ever written out. The
 * constructor's nodes form a template, and SetContent merges parsed text into it, reusing sections
 * and values whose names match. GetValue and SetValue then read and change single entries.
 * ToString writes everything back in the same indented form the parser accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MeldaRo.Tools;

namespace MeldaRo.ProjectConfiguration
{
    internal sealed class YamlDocument
    {
        /// <summary>
        /// Text written by SetValue(bool); GetValueBool accepts the "yes" form back.
        /// </summary>
        private const string No = "no";
        private const string Yes = "yes";

        private readonly List<YNodeBase> myEntries = new List<YNodeBase>();

        public YamlDocument(params YNodeBase[] nodes)
        {
            foreach (YNodeBase node in nodes)
            {
                myEntries.Add(node);
            }
        }

        public string GetValue(string sectionName, string name)
        {
            YValue value = null;

            YSection section = myEntries.OfType<YSection>().FirstOrDefault(a => a.Value == sectionName);
            if (section != null)
            {
                value = section.Values.FirstOrDefault(a => a.Name == name);
            }

            // A missing section or name yields String.Empty, not null.
            return (value == null) ? String.Empty : value.Value;
        }

        public Boolean GetValueBool(String section, String name)
        {
            String value = GetValue(section, name);

            Boolean result;
            // Boolean.TryParse accepts "true" or "false" in any case. Otherwise only the exact
            // lowercase "yes" counts as true, so "Yes", "no" and an empty or missing value all
            // give false.
            if (!Boolean.TryParse(value, out result))
            {
                result = (value == "yes");
            }
            return result;
        }

        public void SetContent(string data)
        {
            var lines = data.Split('\n');

            YSection section = null;
            foreach (string line in lines)
            {
                // Only a '#' in the first column marks a comment; an indented '#' line is parsed
                // like any other line.
                if (!line.StartsWith("#"))
                {
                    // Splitting at the first colon only keeps colons inside values, e.g. "  time:
                    // 12:30" gives name "time" and value "12:30"; lines with no colon are skipped.
                    string[] entry = line.Split(new[] { ':' }, 2);

                    if (entry.Length == 2)
                    {
                        // Indentation alone decides the kind of line: a leading space or tab makes
                        // it a value of the most recent section.
                        bool isSubSection = char.IsWhiteSpace(entry[0], 0);

                        string name = entry[0].Trim();
                        // Trim also drops the '\r' left by "\r\n" line endings, since the text is
                        // split on '\n' only.
                        string value = entry[1].Trim();

                        if (isSubSection)
                        {
                            YValue existingValue = section.Values.FirstOrDefault(e => e.Name == name);

                            if (existingValue != null)
                            {
                                existingValue.Value = value;
                            }
                            else
                            {
                                section.Values.Add(new YValue(name, value));
                            }
                        }
                        else
                        {
                            // Text after the colon on a section line is ignored, and an existing
                            // section is reused so its later values merge into it.
                            YNodeBase foundSection = myEntries.FirstOrDefault(e => e is YSection && e.Value == name);

                            if (foundSection != null)
                            {
                                section = (YSection) foundSection;
                            }
                            else
                            {
                                section = new YSection(name);
                                myEntries.Add(section);
                            }
                        }
                    }
                }
            }
        }

        public void SetValue(string sectionName, string name, string value)
        {
            // Unlike GetValue, First throws InvalidOperationException when the section or name is
            // missing, so only existing entries can be changed.
            YSection section = myEntries.OfType<YSection>().First(a => a.Value == sectionName);
            YValue valueToSet = section.Values.First(a => a.Name == name);

            valueToSet.Value = value;
        }

        public void SetValue(string sectionName, string name, bool value)
        {
            SetValue(sectionName, name, (value ? Yes : No));
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            foreach (YNodeBase node in myEntries)
            {
                // YSection.ToString already ends with a line break, so AppendLine leaves an empty
                // line after each section; YValue's two-space indent makes SetContent read its
                // lines back as values.
                sb.AppendLine(node.ToString());
            }

            return sb.ToString();
        }

        internal sealed class YComment : YNodeBase
        {
            public YComment(string value)
                : base(value)
            {
            }

            public override string ToString()
            {
                return string.Format("# {0}", Value);
            }
        }

        internal abstract class YNodeBase
        {
            protected YNodeBase(string value = null)
            {
                Value = value;
            }

            public string Value { get; private set; }
        }

        internal sealed class YSection : YNodeBase
        {
            public YSection(string value, params YValue[] nodes)
                : base(value)
            {
                Values = new List<YValue>();

                foreach (YValue node in nodes)
                {
                    Values.Add(node);
                }
            }

            public List<YValue> Values { get; private set; }

            public override string ToString()
            {
                var sb = new StringBuilder();

                sb.AppendLineFormat("{0}:", Value);

                foreach (YValue node in Values)
                {
                    sb.AppendLine(node.ToString());
                }
                return sb.ToString();
            }
        }

        internal sealed class YValue
        {
            public YValue(string name, string value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }
            public string Value { get; set; }

            public override string ToString()
            {
                return string.Format("  {0}: {1}", Name, Value);
            }
        }
    }
}
