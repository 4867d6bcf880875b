/*
 * Runs one command-line action against a remote API and records its outcome. Main upper-cases the
 * output path and the action name, takes the next two arguments as credentials, and picks the
 * branch whose action name matches. Most branches first check the exact argument count, then build
 * a client whose base address comes from application settings, call one method on it, and pass the
 * response to GenerateResult. Problems found locally, such as a bad count or a non-numeric order,
 * go through RaiseError instead. Both writers print to the console and, when a path is known, to
 * the output file, and the text starts with ok or not ok.
 */
using RICAPIClientLib.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;

namespace ProductStoreClient
{
    /// <summary>
    /// Holds only static members and no fields, so nothing is shared between calls; GenerateResult
    /// and RaiseError each open their own writer.
    /// </summary>
    class Program
    {

        /// <summary>
        /// Arguments come in a fixed order: output file, action, two credential values, then action
        /// data from index 4 onward. For example, ADDROLE needs exactly six arguments, so args[4]
        /// and args[5] are the role name and the user list. Registering the code-pages provider
        /// before anything else lets getFileContent obtain code page 1250 on .NET Core, where it is
        /// otherwise unavailable.
        /// </summary>
        static void Main(string[] args)
        {
            //args structure
            //outputFileName action authentificationInfo actionData
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Both count errors pass a null output path because the output file name may itself be
            // absent, so these messages reach only the console.
            if (args.Length == 0)
            {
                RaiseError("ERROR: missing parameters", null);
                return;
            }
            else if (args.Length < 4)
            {
                RaiseError("ERROR: too few parameters", null);
                return;
            }

            // The file name is upper-cased along with the action, so on a case-sensitive file
            // system the result is written under the upper-cased path, not the one given.
            string outputFileName = args[0].ToUpper();
            string action = args[1].ToUpper();

            // The two credentials are passed unchanged to either the user client or the
            // organization client, depending on the action.
            string account = args[2];
            string secret = args[3];

            //API manipulation calls
            if (action == "ADDROLE")
            {
                // A failed count check has already written its error to the output file, so the
                // branch only has to return.
                if (!ValidateParameterCount(args, "roleName userList", outputFileName))
                    return;

                // Each branch builds its own client; only one action runs per process, so nothing
                // is reused.
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                // Indexing args[4] and args[5] is within bounds only because the check above
                // guaranteed exactly six arguments.
                RICAPIClientLib.Models.APIResponse response = client.AddRole(args[4], args[5]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEROLE")
            {
                if (!ValidateParameterCount(args, "roleName userList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.UpdateRole(args[4], args[5]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEROLE")
            {
                if (!ValidateParameterCount(args, "roleName", outputFileName))
                    return;

                string roleName = args[4];
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteRole(roleName);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETROLES")
            {
                // Listing actions skip the count check, so any extra arguments after the
                // credentials are ignored.
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetRoles();
                GenerateResult(response, outputFileName);
            }
            else if (action == "ADDUSER")
            {

                if (!ValidateParameterCount(args, "username password realname isAdmin rolesList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                // isAdmin is true only for the text true in any letter case; any other value, such
                // as yes or 1, gives false.
                RICAPIClientLib.Models.APIResponse response = client.AddUser(args[4], args[5], args[6], args[7].Equals("true", StringComparison.OrdinalIgnoreCase), args[8]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEUSER")
            {
                // UPDATEUSER reads its user data from a file rather than from arguments, so
                // exactly five arguments are expected.
                if (!ValidateParameterCount(args, "InputFile", outputFileName))
                    return;
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                // The input file is read as code page 1250 lines and parsed before the call. An
                // exception from reading or parsing leaves Main with nothing catching it, so no
                // result file is written.
                RICAPIClientLib.Models.APIResponse response = client.UpdateUser(RICAPIClientLib.Models.NewUserInfo.Parse(getFileContent(args[4])));
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEUSER")
            {
                if (!ValidateParameterCount(args, "username", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteUser(args[4]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETUSERS")
            {
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetUsers();
                GenerateResult(response, outputFileName);
            }
            else if (action == "ADDFOLDER") //invoke AddFolder
            {

                if (!ValidateParameterCount(args, "folderFullPath folderOrder", outputFileName))
                    return;

                int order;
                // TryParse accepts any signed 32-bit value, so a zero or negative order goes
                // through to AddFolder; only non-numeric or out-of-range text is rejected here.
                if (!Int32.TryParse(args[5], out order))
                {
                    RaiseError("Folder order is not a number", outputFileName);
                    return;
                }

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.AddFolder(args[4], order);
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEFOLDER") //invoke DeleteFolder
            {
                if (!ValidateParameterCount(args, "folderFullPath", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteFolder(args[4]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "ADDFOLDERRIGHTS")
            {
                // The folder and report rights actions share the same three-value layout: path,
                // user list and role list, all passed as raw strings.
                if (!ValidateParameterCount(args, "folderFullPath userList roleList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.AddFolderRights(args[4], args[5], args[6]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEFOLDERRIGHTS")
            {
                if (!ValidateParameterCount(args, "folderFullPath userList roleList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.UpdateFolderRights(args[4], args[5], args[6]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEFOLDERRIGHTS")
            {
                if (!ValidateParameterCount(args, "folderFullPath userList roleList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteFolderRights(args[4], args[5], args[6]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETFOLDERRIGHTS")
            {
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetFolderRights();
                GenerateResult(response, outputFileName);
            }
            else if (action == "ADDREPORTRIGHTS")
            {
                if (!ValidateParameterCount(args, "folderFullPath userList roleList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.AddReportRights(args[4], args[5], args[6]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEREPORTRIGHTS")
            {
                if (!ValidateParameterCount(args, "folderFullPath userList roleList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.UpdateReportRights(args[4], args[5], args[6]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEREPORTRIGHTS")
            {
                if (!ValidateParameterCount(args, "folderFullPath userList roleList", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteReportRights(args[4], args[5], args[6]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETREPORTRIGHTS")
            {
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetReportRights();
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPLOADREPORT")
            {
                if (!ValidateParameterCount(args, "XmlFileName RemotePath Order", outputFileName))
                    return;

                int order;

                // For UPLOADREPORT the order is the third data value, so it sits at args[6].
                if (!Int32.TryParse(args[6], out order))
                {
                    RaiseError("Report order is not a number", outputFileName);
                    return;
                }

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                GenerateResult(client.UploadReport(args[4], args[5], order), outputFileName);
            }
            else if (action == "UPLOADFILE")
            {
                if (!ValidateParameterCount(args, "FileName RemotePath Type Order", outputFileName))
                    return;

                int order;

                // UPLOADFILE has four data values, so its order is at args[7] and the type at
                // args[6].
                if (!Int32.TryParse(args[7], out order))
                {
                    RaiseError("Report order is not a number", outputFileName);
                    return;
                }

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                GenerateResult(client.UploadFile(args[4], args[5], args[6], order), outputFileName);
            }
            else if (action == "UPLOADIMAGEREPORT")
            {
                if (!ValidateParameterCount(args, "ImageFileName RemotePath Order PageIndex Insert", outputFileName))
                    return;
                int order;

                if (!Int32.TryParse(args[6], out order))
                {
                    RaiseError("Report order is not a number", outputFileName);
                    return;
                }

                uint pageIndex;

                // Parsing into an unsigned type rejects a negative page index such as -1, which
                // Int32 parsing would accept.
                if (!UInt32.TryParse(args[7], out pageIndex))
                {
                    RaiseError("Page index is not a number", outputFileName);
                    return;
                }

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                // Only "true" in any case enables insert.
                var response = client.UploadImageReport(args[4], args[5], order, pageIndex, args[8].Equals("true", StringComparison.OrdinalIgnoreCase));
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEREPORT")
            {
                if (!ValidateParameterCount(args, "reportFullPath", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                GenerateResult(client.DeleteReport(args[4]), outputFileName);
            }
            else if (action == "GETREPORTS")
            {

                string fullPath = "";
                // The folder path is optional here: with exactly 5 arguments it is used, otherwise
                // an empty path is sent. Only too many arguments write an error before the action
                // proceeds, and the later result overwrites that file.
                if (args.Length > 4 && ValidateParameterCount(args, "FullPath", outputFileName, false))
                    fullPath = args[4];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetReports(fullPath);
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPLOADEXPORTEDFILE")
            {
                if (!ValidateParameterCount(args, "XmlFileName Type RemotePath Order", outputFileName))
                    return;

                int order;

                // The order sits at position 7, the Order slot of "XmlFileName Type RemotePath
                // Order"; position 6 is the RemotePath that the upload call receives as its third argument.
                if (!Int32.TryParse(args[7], out order))
                {
                    RaiseError("Report order is not a number", outputFileName);
                    return;
                }

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                GenerateResult(client.UploadExportedFile(args[4], args[5], args[6], order), outputFileName);
            }
            else if (action == "ADDORGANIZATION")
            {
                // Organization actions pass false so that the usage message names username and
                // password as the credentials.
                if (!ValidateParameterCount(args, "OrganizationName SubdomainName AdminUserName AdminUserPassword UserQuota", outputFileName, false))
                    return;

                RICAPIClientLib.API.CustomerAPIClient client = GetOrganizationApiClient(account, secret);
                int quota;
                // The quota must parse and be at least 1. For example, abc and 0 both write an
                // error file and make no API call.
                if (!Int32.TryParse(args[8], out quota))
                    RaiseError("user quota parameter is not a number", outputFileName);
                else if (quota < 1)
                    RaiseError("user quota must be greater than zero", outputFileName);
                else                    
                    GenerateResult(client.AddOrganization(args[4], args[5], args[6], args[7], quota), outputFileName);
            }

            else if (action == "GETORGANIZATION")
            {
                if (!ValidateParameterCount(args, "ID", outputFileName, false))
                    return;

                RICAPIClientLib.API.CustomerAPIClient client = GetOrganizationApiClient(account, secret);
                GenerateResult(client.GetOrganization(args[4]), outputFileName);
            }
            else if (action == "GETORGANIZATIONS")
            {
                RICAPIClientLib.API.CustomerAPIClient client = GetOrganizationApiClient(account, secret);
                GenerateResult(client.GetOrganizations(), outputFileName);
            }
            else if (action == "UPDATEORGANIZATION")
            {
                if (!ValidateParameterCount(args, "InputFile", outputFileName, false))
                    return;

                RICAPIClientLib.API.CustomerAPIClient client = GetOrganizationApiClient(account, secret);
                // As with UPDATEUSER, the file is read in code page 1250 and parsed before the
                // organization call is made.
                GenerateResult(client.UpdateOrganization(RICAPIClientLib.Models.Organization.Parse(getFileContent(args[4]))), outputFileName);
            }
            else if (action == "ADDPROPERTIESDICTIONARYITEM")
            {
                if (!ValidateParameterCount(args, "InputFile", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.AddProperty(RICAPIClientLib.Models.NewPropertyInfo.Parse(getFileContent(args[4])));
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEPROPERTIESDICTIONARYITEM")
            {
                if (!ValidateParameterCount(args, "InputFile", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.UpdateProperty(RICAPIClientLib.Models.NewPropertyInfo.Parse(getFileContent(args[4])));
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEPROPERTIESDICTIONARYITEM")
            {
                if (!ValidateParameterCount(args, "propertyID", outputFileName))
                    return;

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteProperty(args[4]);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETPPROPERTIESDICTIONARYITEMS" || action == "GETPPROPERTIES")
            {
                // Both action spellings reach this branch, and no count check is done.
                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetProperties();
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEFOLDERPROPERTIES")
            {
                if (!ValidateParameterCount(args, "folderPath InputFile", outputFileName))
                    return;

                string folderPath = args[4];
                string fileName = args[5];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                // The property file is read here with the File.ReadAllLines default encoding, not
                // through getFileContent. The parsed key/value pairs are sent together as one
                // dictionary.
                Dictionary<string, string> properties = RICAPIClientLib.Models.VFPObjectParser.ParseFile(File.ReadAllLines(fileName));
                RICAPIClientLib.Models.APIResponse response = client.UpdateFolderProperties(folderPath, properties);
                GenerateResult(response, outputFileName);
            }
            else if (action == "UPDATEREPORTPROPERTIES")
            {
                if (!ValidateParameterCount(args, "reportPath InputFile", outputFileName))
                    return;

                string reportPath = args[4];
                string fileName = args[5];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                // This is the same reading and parsing as the folder variant, but the dictionary
                // is applied to a report path.
                Dictionary<string, string> properties = RICAPIClientLib.Models.VFPObjectParser.ParseFile(File.ReadAllLines(fileName));
                RICAPIClientLib.Models.APIResponse response = client.UpdateReportProperties(reportPath, properties);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETFOLDERPROPERTIES")
            {
                if (!ValidateParameterCount(args, "folderPath", outputFileName))
                    return;

                string folderPath = args[4];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetFolderProperties(folderPath);
                GenerateResult(response, outputFileName);
            }
            else if (action == "GETREPORTPROPERTIES")
            {
                if (!ValidateParameterCount(args, "reportPath", outputFileName))
                    return;

                string reportPath = args[4];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.GetReportProperties(reportPath);
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEFOLDERPROPERTIES")
            {
                if (!ValidateParameterCount(args, "folderPath propName", outputFileName))
                    return;

                string folderPath = args[4];
                string propName = args[5];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteFolderProperties(folderPath, propName);
                GenerateResult(response, outputFileName);
            }
            else if (action == "DELETEREPORTPROPERTIES")
            {
                if (!ValidateParameterCount(args, "reportPath propName", outputFileName))
                    return;

                string reportPath = args[4];
                string propName = args[5];

                RICAPIClientLib.API.UserAPIClient client = GetUserApiClient(account, secret);
                RICAPIClientLib.Models.APIResponse response = client.DeleteReportProperties(reportPath, propName);
                GenerateResult(response, outputFileName);
            }

            else if (action == "DELETEORGANIZATION")
            {
                // Deleting an organization uses the organization client, with the name taken as
                // the only data value.
                if (!ValidateParameterCount(args, "orgName", outputFileName))
                    return;

                string orgName = args[4];
                RICAPIClientLib.API.CustomerAPIClient client = GetOrganizationApiClient(account, secret);
                GenerateResult(client.DeleteOrganization(orgName), outputFileName);
            }
            else
            {
                // An unmatched action writes an error file, and the message shows the upper-cased
                // name.
                RaiseError("unknown action: " + action, outputFileName);
            }
        }

        /// <summary>
        /// metoda načte obsah souboru v kódování 1250 a vrátí jej jako pole řádků
        /// </summary>
        /// <param name="fileName">celá cesta k načítanému souboru</param>
        /// <returns>řádky souboru</returns>
        private static string[] getFileContent(string fileName)
        {
            // GetEncoding(1250) depends on the provider registered at the start of Main.
            return File.ReadAllLines(fileName, Encoding.GetEncoding(1250));
        }

        /// <summary>
        /// Shorthand for user API actions, equal to calling the four-argument overload with userAPI
        /// set to true.
        /// </summary>
        private static bool ValidateParameterCount(string[] args, string parameters, string output)
        {
            return ValidateParameterCount(args, parameters, output, true);
        }

        private static bool ValidateParameterCount(string[] args, string parameters, string output, bool userAPI)
        {
            // Each space-separated name counts as one expected data value. The required total is
            // that count plus the four fixed arguments, and both extra and missing arguments fail.
            string[] parameterNames = parameters.Split(' ');
            if (args.Length == parameterNames.Length + 4)
                return true;

            // Example: ADDROLE with five arguments gives "ADDROLE requires 6 parameters
            // (outputFile ADDROLE organization secret roleName userList)". args[1] appears in the
            // caller's original case, and it always exists because Main has already rejected fewer
            // than four arguments.
            RaiseError(string.Format("{0} requires {1} parameters (outputFile {0} {3} {2})", args[1], parameterNames.Length + 4, parameters, userAPI ? "organization secret" : "username password"), output);
            return false;
        }

        private static RICAPIClientLib.API.UserAPIClient GetUserApiClient(string organization, string secret)
        {
            RICAPIClientLib.API.UserAPIClient client = new RICAPIClientLib.API.UserAPIClient(organization, secret);

            // ConfigurationManager.AppSettings returns null for a missing key, so the client then
            // gets a null BaseURL. The URL is set after construction and before any API call.
            client.BaseURL = ConfigurationManager.AppSettings["UserApiBaseUrl"];
            return client;
        }
        private static RICAPIClientLib.API.CustomerAPIClient GetOrganizationApiClient(string name, string password)
        {
            RICAPIClientLib.API.CustomerAPIClient client = new RICAPIClientLib.API.CustomerAPIClient(name, password);

            // The organization client reads its own setting key, so the user and organization APIs
            // can point at different addresses.
            client.BaseURL = ConfigurationManager.AppSettings["OrganizationApiBaseUrl"];
            return client;
        }

        /// <summary>
        /// Creating a StreamWriter from a path creates or overwrites the file, so each run leaves
        /// only the latest result. The writer is opened before the response is examined.
        /// </summary>
        private static void GenerateResult(RICAPIClientLib.Models.APIResponse response, string outputFile)
        {
            //result output
            System.IO.StreamWriter file = new System.IO.StreamWriter(outputFile);

            StringBuilder outputBuilder = new StringBuilder();
            // A successful result starts with ok. A list payload of two items then produces a line
            // with [, one line for each item's ToString, and a line with ].
            if (response.IsOK)
            {
                outputBuilder.AppendLine("ok");
                // A null Data, or one whose text is exactly ok, counts as no payload, so only the
                // ok line is written.
                if (response.Data != null && response.Data.ToString() != "ok")
                {
                    // Strings are IEnumerable as well, so a string payload is left to the else branch
                    // and written as one value.
                    IEnumerable items = response.Data is string ? null : response.Data as IEnumerable;
                    if (items != null)
                    {
                        outputBuilder.AppendLine("[");
                        foreach (object item in items)
                        {
                            outputBuilder.AppendLine(item.ToString());
                        }
                        outputBuilder.AppendLine("]");
                    }
                    else
                    {
                        outputBuilder.AppendLine("[");
                        outputBuilder.AppendLine(response.Data.ToString());
                        outputBuilder.AppendLine("]");
                    }
                }
            }
            else
                outputBuilder.Append(string.Format("not ok\n{0}\n{1}", response.ErrorCode, response.ErrorMessage));

            // A failure is written as not ok, the error code and the error message on three lines
            // joined by \n. The console gets the text with no trailing newline, while WriteLine
            // adds one in the file.
            Console.Out.Write(outputBuilder.ToString());
            file.WriteLine(outputBuilder.ToString());
            // Closing flushes the writer, so the file content is complete before Main returns.
            file.Close();
        }

        /// <summary>
        /// Always writes to the console, and to the file only when a path is given. On the console,
        /// not ok and the message are written back to back, while the file puts them on separate
        /// lines, with the same first line GenerateResult writes for failures.
        /// </summary>
        private static void RaiseError(string errorText, string outputFile)
        {
            //result output
            System.IO.StreamWriter file = outputFile != null ? new System.IO.StreamWriter(outputFile) : null;

            Console.Out.Write("not ok");
            Console.Out.Write(errorText);

            if (file != null)
            {
                file.WriteLine("not ok");
                file.WriteLine(errorText);

                file.Close();
            }
        }

    }
}
