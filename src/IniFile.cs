namespace VELLENO.WIN._002
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Reads and writes the key=value lines of an INI file. Section and key names match
    /// without regard to case.
    /// </summary>
    public class IniFile
    {
        public string path;

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Returns the value, or an empty string when the section or key is missing. Throws
        /// FileNotFoundException when the file is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("INI file not found", path);
            }

            List<string> lines = File.ReadAllLines(path).ToList();
            int index = FindKey(lines, Section, Key, out _);
            return index < 0 ? string.Empty : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Rewrites the key in place, or adds it at the end of its section, adding the section
        /// and the file when they are missing.
        /// </summary>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int sectionEnd;
            int index = FindKey(lines, Section, Key, out sectionEnd);
            if (index >= 0)
            {
                lines[index] = Key + "=" + Value;
            }
            else if (sectionEnd >= 0)
            {
                lines.Insert(sectionEnd, Key + "=" + Value);
            }
            else
            {
                lines.Add("[" + Section + "]");
                lines.Add(Key + "=" + Value);
            }

            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Returns the line of the key in the section, or -1. sectionEnd is the line after the
        /// section's last entry, or -1 when the section is missing.
        /// </summary>
        private static int FindKey(List<string> lines, string section, string key, out int sectionEnd)
        {
            sectionEnd = -1;
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    if (inSection)
                    {
                        break;
                    }

                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    if (inSection)
                    {
                        sectionEnd = i + 1;
                    }
                }
                else if (inSection && line.Length > 0)
                {
                    sectionEnd = i + 1;
                    int equals = line.IndexOf('=');
                    if (equals > 0 && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }
    }

    /// <summary>
    /// Reads the settings of config.ini beside the exe.
    /// </summary>
    public static class ConfigRead
    {
        public static string ReadConfigVersion()
        {
            return new IniFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.ini")).IniReadValue("config", "version");
        }
    }
}

namespace VELLENO.WIN._002.Utilities
{
    /// <summary>
    /// Writes INI values through IniFile.
    /// </summary>
    public class IniFileHelper
    {
        private readonly IniFile iniFile;

        public IniFileHelper(string path)
        {
            iniFile = new IniFile(path);
        }

        public void Write(string section, string key, string value)
        {
            iniFile.IniWriteValue(section, key, value);
        }
    }
}
