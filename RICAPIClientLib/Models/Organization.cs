/*
 * Holds an organization read from NAME=value lines and sent whole by UpdateOrganization. Parse
 * finds names in any letter case and leaves absent text fields null.
 */
using System.Collections.Generic;

namespace RICAPIClientLib.Models
{
    public class Organization
    {
        public int ID { get; set; }

        public string Name { get; set; }

        public string Subdomain { get; set; }

        public string AdminUserName { get; set; }

        public string AdminUserPassword { get; set; }

        public int UserQuota { get; set; }

        public static Organization Parse(string[] lines)
        {
            Dictionary<string, string> values = VFPObjectParser.ParseFile(lines);
            int id;
            int userQuota;
            // TryParse leaves its result 0 when the text is missing or not a number, so ID=abc, or
            // no UserQuota line, gives 0 without an error.
            int.TryParse(values.GetValueOrDefault("ID"), out id);
            int.TryParse(values.GetValueOrDefault("UserQuota"), out userQuota);
            return new Organization
            {
                ID = id,
                Name = values.GetValueOrDefault("Name"),
                Subdomain = values.GetValueOrDefault("Subdomain"),
                AdminUserName = values.GetValueOrDefault("AdminUserName"),
                AdminUserPassword = values.GetValueOrDefault("AdminUserPassword"),
                UserQuota = userQuota
            };
        }
    }
}
