/*
 * Holds a user's data read from NAME=value lines and sent whole by UpdateUser. Parse finds names
 * in any letter case and leaves an absent one null; IsAdmin compares the whole value, so a value
 * with a space, as " true", gives false.
 */
using System;
using System.Collections.Generic;

namespace RICAPIClientLib.Models
{
    public class NewUserInfo
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string RealName { get; set; }

        public bool IsAdmin { get; set; }

        public string Roles { get; set; }

        public static NewUserInfo Parse(string[] lines)
        {
            Dictionary<string, string> values = VFPObjectParser.ParseFile(lines);
            return new NewUserInfo
            {
                UserName = values.GetValueOrDefault("UserName"),
                Password = values.GetValueOrDefault("Password"),
                RealName = values.GetValueOrDefault("RealName"),
                // Read as ADDUSER reads it: only "true" in any letter case is true.
                IsAdmin = "true".Equals(values.GetValueOrDefault("IsAdmin"), StringComparison.OrdinalIgnoreCase),
                Roles = values.GetValueOrDefault("Roles")
            };
        }
    }
}
