/*
 * Holds a dictionary item read from NAME=value lines; Parse finds names in any letter case, so id=
 * works like ID=, and an absent name leaves its property null.
 */
using System.Collections.Generic;

namespace RICAPIClientLib.Models
{
    public class NewPropertyInfo
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public static NewPropertyInfo Parse(string[] lines)
        {
            Dictionary<string, string> values = VFPObjectParser.ParseFile(lines);
            return new NewPropertyInfo
            {
                ID = values.GetValueOrDefault("ID"),
                Name = values.GetValueOrDefault("Name"),
                Type = values.GetValueOrDefault("Type")
            };
        }
    }
}
