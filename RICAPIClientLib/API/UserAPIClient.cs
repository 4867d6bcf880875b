/*
 * Wraps each method of one organization's user service in a method that passes its parameters,
 * under the same names, as the JSON arguments of Call and returns its APIResponse unchanged. The
 * property names of the anonymous objects become the field names the service receives, so renaming
 * a parameter changes the request. Methods that take a model object send its properties as the
 * arguments. The four upload methods also hand Call the local file name, so it reads the file and
 * adds its bytes in base64 as content; a file that can't be read gives a not-ok response with the
 * exception's message.
 */
using RICAPIClientLib.Models;
using System.Collections.Generic;

namespace RICAPIClientLib.API
{
    /// <summary>
    /// Client of the user web service of one organization. Uploads send the local file's content along.
    /// </summary>
    public class UserAPIClient : APIClient
    {
        public UserAPIClient(string organization, string secret) : base(organization, secret)
        {
        }

        /// <summary>
        /// userList is sent as one string and not split here; the tests pass names joined by
        /// commas, as in "a,b".
        /// </summary>
        public APIResponse AddRole(string roleName, string userList)
        {
            return Call("AddRole", new { roleName, userList });
        }

        public APIResponse UpdateRole(string roleName, string userList)
        {
            return Call("UpdateRole", new { roleName, userList });
        }

        public APIResponse DeleteRole(string roleName)
        {
            return Call("DeleteRole", new { roleName });
        }

        /// <summary>
        /// An empty anonymous object serializes to {}, which Call needs because it reads the
        /// arguments as a JSON object; null here would fail inside Call and come back not ok.
        /// </summary>
        public APIResponse GetRoles()
        {
            return Call("GetRoles", new { });
        }

        public APIResponse AddUser(string userName, string password, string realName, bool isAdmin, string roles)
        {
            return Call("AddUser", new { userName, password, realName, isAdmin, roles });
        }

        /// <summary>
        /// The whole NewUserInfo is the argument object, so its five properties arrive as userName,
        /// password, realName, isAdmin and roles, the same names AddUser sends.
        /// </summary>
        public APIResponse UpdateUser(NewUserInfo userInfo)
        {
            return Call("UpdateUser", userInfo);
        }

        public APIResponse DeleteUser(string userName)
        {
            return Call("DeleteUser", new { userName });
        }

        public APIResponse GetUsers()
        {
            return Call("GetUsers", new { });
        }

        /// <summary>
        /// order goes as a JSON number, so text has to be turned into an int before this call.
        /// </summary>
        public APIResponse AddFolder(string folderFullPath, int order)
        {
            return Call("AddFolder", new { folderFullPath, order });
        }

        public APIResponse DeleteFolder(string folderFullPath)
        {
            return Call("DeleteFolder", new { folderFullPath });
        }

        /// <summary>
        /// Either list may be null, which is sent as JSON null; the report-rights methods below
        /// have the same shape, keyed by reportFullPath.
        /// </summary>
        public APIResponse AddFolderRights(string folderFullPath, string userList, string roleList)
        {
            return Call("AddFolderRights", new { folderFullPath, userList, roleList });
        }

        public APIResponse UpdateFolderRights(string folderFullPath, string userList, string roleList)
        {
            return Call("UpdateFolderRights", new { folderFullPath, userList, roleList });
        }

        public APIResponse DeleteFolderRights(string folderFullPath, string userList, string roleList)
        {
            return Call("DeleteFolderRights", new { folderFullPath, userList, roleList });
        }

        public APIResponse GetFolderRights()
        {
            return Call("GetFolderRights", new { });
        }

        public APIResponse AddReportRights(string reportFullPath, string userList, string roleList)
        {
            return Call("AddReportRights", new { reportFullPath, userList, roleList });
        }

        public APIResponse UpdateReportRights(string reportFullPath, string userList, string roleList)
        {
            return Call("UpdateReportRights", new { reportFullPath, userList, roleList });
        }

        public APIResponse DeleteReportRights(string reportFullPath, string userList, string roleList)
        {
            return Call("DeleteReportRights", new { reportFullPath, userList, roleList });
        }

        public APIResponse GetReportRights()
        {
            return Call("GetReportRights", new { });
        }

        /// <summary>
        /// The file name serves twice: it is sent as xmlFileName and read by Call for the content,
        /// a relative name resolving against the working directory.
        /// </summary>
        public APIResponse UploadReport(string xmlFileName, string remotePath, int order)
        {
            return Call("UploadReport", new { xmlFileName, remotePath, order }, xmlFileName);
        }

        public APIResponse UploadFile(string fileName, string remotePath, string type, int order)
        {
            return Call("UploadFile", new { fileName, remotePath, type, order }, fileName);
        }

        /// <summary>
        /// pageIndex is unsigned, so no negative index can be passed; insert goes as a JSON
        /// boolean.
        /// </summary>
        public APIResponse UploadImageReport(string imageFileName, string remotePath, int order, uint pageIndex, bool insert)
        {
            return Call("UploadImageReport", new { imageFileName, remotePath, order, pageIndex, insert }, imageFileName);
        }

        public APIResponse DeleteReport(string reportFullPath)
        {
            return Call("DeleteReport", new { reportFullPath });
        }

        public APIResponse GetReports(string fullPath)
        {
            return Call("GetReports", new { fullPath });
        }

        /// <summary>
        /// Unlike UploadFile, type comes before remotePath here.
        /// </summary>
        public APIResponse UploadExportedFile(string xmlFileName, string type, string remotePath, int order)
        {
            return Call("UploadExportedFile", new { xmlFileName, type, remotePath, order }, xmlFileName);
        }

        /// <summary>
        /// ID, Name and Type go out as id, name and type, while DeleteProperty sends its key as
        /// propertyID.
        /// </summary>
        public APIResponse AddProperty(NewPropertyInfo propertyInfo)
        {
            return Call("AddProperty", propertyInfo);
        }

        public APIResponse UpdateProperty(NewPropertyInfo propertyInfo)
        {
            return Call("UpdateProperty", propertyInfo);
        }

        public APIResponse DeleteProperty(string propertyID)
        {
            return Call("DeleteProperty", new { propertyID });
        }

        public APIResponse GetProperties()
        {
            return Call("GetProperties", new { });
        }

        /// <summary>
        /// The dictionary becomes a nested properties object whose keys keep their case, since the
        /// web defaults camel-case property names but not dictionary keys.
        /// </summary>
        public APIResponse UpdateFolderProperties(string folderPath, Dictionary<string, string> properties)
        {
            return Call("UpdateFolderProperties", new { folderPath, properties });
        }

        public APIResponse UpdateReportProperties(string reportPath, Dictionary<string, string> properties)
        {
            return Call("UpdateReportProperties", new { reportPath, properties });
        }

        public APIResponse GetFolderProperties(string folderPath)
        {
            return Call("GetFolderProperties", new { folderPath });
        }

        public APIResponse GetReportProperties(string reportPath)
        {
            return Call("GetReportProperties", new { reportPath });
        }

        public APIResponse DeleteFolderProperties(string folderPath, string propName)
        {
            return Call("DeleteFolderProperties", new { folderPath, propName });
        }

        public APIResponse DeleteReportProperties(string reportPath, string propName)
        {
            return Call("DeleteReportProperties", new { reportPath, propName });
        }
    }
}
