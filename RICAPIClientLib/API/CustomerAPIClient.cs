/*
 * Wraps the five methods of the organization service, each passing its parameters as one JSON
 * object to Call and returning the APIResponse as it comes. UpdateOrganization sends the whole
 * Organization, id included, while DeleteOrganization picks the organization by its name rather
 * than its id.
 */
using RICAPIClientLib.Models;

namespace RICAPIClientLib.API
{
    /// <summary>
    /// Client of the organization web service.
    /// </summary>
    public class CustomerAPIClient : APIClient
    {
        public CustomerAPIClient(string name, string password) : base(name, password)
        {
        }

        public APIResponse AddOrganization(string name, string subdomain, string adminUserName, string adminUserPassword, int userQuota)
        {
            return Call("AddOrganization", new { name, subdomain, adminUserName, adminUserPassword, userQuota });
        }

        /// <summary>
        /// The id goes as a JSON string here, though Organization.ID is an int.
        /// </summary>
        public APIResponse GetOrganization(string id)
        {
            return Call("GetOrganization", new { id });
        }

        public APIResponse GetOrganizations()
        {
            return Call("GetOrganizations", new { });
        }

        public APIResponse UpdateOrganization(Organization organization)
        {
            return Call("UpdateOrganization", organization);
        }

        public APIResponse DeleteOrganization(string orgName)
        {
            return Call("DeleteOrganization", new { orgName });
        }
    }
}
