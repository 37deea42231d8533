// Stand-in for the Ac.Mui localisation framework, which cannot be had here: it reads the string
// tables that the parts embed (resources named *Strings.<lang>.txt, one key<TAB>value a line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Ac.Mui
{
    /// <summary> Localised strings of the loaded assemblies. </summary>
    public static class Localization
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Tables =
            new Dictionary<string, Dictionary<string, string>>();

        /// <summary> Two-letter code of the language whose tables are read. </summary>
        public static string Language { get; set; } = "en";

        public static bool DebugMode { get; set; }

        public static string GetString(string key)
        {
            return GetString(key, null);
        }

        /// <summary> The value of key for Language; else defaultValue, else the key itself. </summary>
        public static string GetString(string key, string defaultValue)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                if (GetTable(assembly, Language).TryGetValue(key, out var value))
                    return value;
            }

            return defaultValue ?? key;
        }

        private static Dictionary<string, string> GetTable(Assembly assembly, string language)
        {
            lock (Tables)
            {
                var cacheKey = assembly.FullName + "|" + language;
                if (Tables.TryGetValue(cacheKey, out var table)) return table;

                table = new Dictionary<string, string>();
                foreach (var name in assembly.GetManifestResourceNames())
                {
                    if (!name.EndsWith("Strings." + language + ".txt", StringComparison.OrdinalIgnoreCase)) continue;
                    using (var reader = new StreamReader(assembly.GetManifestResourceStream(name), Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            var tab = line.IndexOf('\t');
                            if (tab <= 0) continue;
                            table[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                        }
                    }
                }

                Tables[cacheKey] = table;
                return table;
            }
        }
    }
}
