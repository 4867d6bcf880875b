using System;
using System.Collections.Generic;

namespace RICAPIClientLib.Models
{
    public static class VFPObjectParser
    {
        /// <summary>
        /// Reads the lines of an input file, each NAME=value, into a dictionary whose names are matched
        /// without regard to case.
        /// </summary>
        /// <param name="lines">lines of the input file</param>
        /// <returns>the values by name</returns>
        public static Dictionary<string, string> ParseFile(string[] lines)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string line in lines)
            {
                // Only the first '=' separates the name, so a value may hold '=' itself; an empty line,
                // or one without a name, gives nothing.
                int separator = line.IndexOf('=');
                if (separator > 0)
                    values[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
            return values;
        }
    }
}
