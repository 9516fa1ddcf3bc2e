// Stand-in for SharpDevelop's ICSharpCode.Core, which no package registry serves: only the
// members that Zenrolor.Equips calls, the string resources, ${res:} tags and error logging.
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;

namespace ICSharpCode.Core
{
    public static class ResourceService
    {
        static readonly List<ResourceManager> managers = new List<ResourceManager>();

        /// <summary>Called by the host for each plug-in's string resources.</summary>
        public static void RegisterNeutralStrings(ResourceManager manager)
        {
            if (!managers.Contains(manager))
                managers.Add(manager);
        }

        public static string GetString(string key)
        {
            foreach (ResourceManager manager in managers)
            {
                string value = manager.GetString(key);
                if (value != null)
                    return value;
            }
            throw new KeyNotFoundException("Resource not found: " + key);
        }
    }

    public static class StringParser
    {
        /// <summary>Replaces each ${res:key} tag with that resource; other text stays.</summary>
        public static string Parse(string text)
        {
            if (text == null)
                return null;
            return Regex.Replace(text, @"\$\{res:([^}]+)\}", m => ResourceService.GetString(m.Groups[1].Value));
        }
    }

    public static class LoggingService
    {
        public static void Error(object message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
