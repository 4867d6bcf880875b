/*
 * Runs the built ProductStoreClient program end to end, one process per command, against the
 * server that StandIn starts, and checks the text each run leaves. xUnit makes one StandIn for all
 * tests of ProgramTests and disposes it after the last, so every test shares the server's data and
 * the folder. Each test keeps to its own names and output files, and its steps build on each other
 * in order. Texts are compared exactly, so the order of records, of fields and of line breaks
 * matters.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace ProductStoreClient.Tests
{
    /// <summary>
    /// Starts the built stand-in of the two web services on the address that App.config names, and stops it
    /// at the end; the program runs in a temporary folder.
    /// </summary>
    public class StandIn : IDisposable
    {
        private readonly Process server;

        /// <summary>
        /// Made once per StandIn, so all tests share it as the program's working directory; Dispose
        /// deletes it along with every file written there.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory().FullName;

        public StandIn()
        {
            // Makes Encoding.GetEncoding(1250) available on .NET in this process; the Users test
            // needs it to write user.txt, and GetEncoding fails without the provider.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // The server is started with dotnet from the DLL beside the test assembly; it listens
            // on localhost port 5080, the port probed below.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ApiServer.dll"));
            start.Environment["Logging__LogLevel__Default"] = "Warning";
            server = Process.Start(start);
            // Waits until the port accepts a connection: 150 tries with 200 ms pauses, at least 30
            // seconds in all. If it never does, the constructor still returns and the failures
            // show in the tests' assertions.
            for (int i = 0; i < 150; i++)
            {
                try
                {
                    new TcpClient("localhost", 5080).Dispose();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public void Dispose()
        {
            // Kill ends the server process, and with it all data the tests stored; the folder is
            // removed last, recursively.
            server.Kill();
            Directory.Delete(Folder, true);
        }
    }

    public class ProgramTests : IClassFixture<StandIn>
    {
        private readonly string folder;

        public ProgramTests(StandIn standIn)
        {
            folder = standIn.Folder;
        }

        /// <summary>
        /// Runs ProductStoreClient as a user does and returns the output file's text, or what it wrote to the
        /// console when it wrote no file.
        /// </summary>
        private string Run(params string[] args)
        {
            // The program runs in the shared folder, where the tests write their input files and
            // where Run looks for the output file; only standard output is captured.
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = folder, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "ProductStoreClient.dll"));
            foreach (string arg in args)
                start.ArgumentList.Add(arg);

            using (Process program = Process.Start(start))
            {
                string console = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                // The output file is sought under the first argument in upper case, as ROLES.TXT
                // for roles.txt; with no arguments a file named - is sought instead.
                string outputFile = Path.Combine(folder, args.Length > 0 ? args[0].ToUpper() : "-");
                return File.Exists(outputFile) ? File.ReadAllText(outputFile) : console;
            }
        }

        [Fact]
        public void Roles()
        {
            Assert.Equal("ok\n\n", Run("roles.txt", "ADDROLE", "myorg", "mysecret", "Authors", "jana,petr"));
            Assert.Equal("ok\n\n", Run("roles.txt", "ADDROLE", "myorg", "mysecret", "Guests", "eva"));
            // UPDATEROLE replaces the whole user list rather than adding to it, as the GETROLES
            // text below shows.
            Assert.Equal("ok\n\n", Run("roles.txt", "UPDATEROLE", "myorg", "mysecret", "Authors", "jana,karel"));
            Assert.Equal("ok\n\n", Run("roles.txt", "DELETEROLE", "myorg", "mysecret", "Guests"));
            // The action is given in lower case and is still expected to work; the listing has one
            // JSON object per line between [ and ], with Guests gone.
            Assert.Equal("ok\n[\n{\"name\":\"Authors\",\"users\":\"jana,karel\"}\n]\n\n", Run("roles.txt", "getroles", "myorg", "mysecret"));
            // A service error is expected as not ok, then the error code, then the message.
            Assert.Equal("not ok\n404\nrole Guests is missing\n", Run("roles.txt", "DELETEROLE", "myorg", "mysecret", "Guests"));
        }

        [Fact]
        public void Users()
        {
            // The file is written in code page 1250, and GETUSERS expects the real name with its
            // diacritics intact, so the file is expected to be read in that code page;
            // IsAdmin=True checks that the case of true doesn't matter.
            File.WriteAllText(Path.Combine(folder, "user.txt"), "UserName=marie\nPassword=new\nRealName=Marie Dvořáková\nIsAdmin=True\nRoles=Sales,Support\n", Encoding.GetEncoding(1250));

            Assert.Equal("ok\n\n", Run("users.txt", "ADDUSER", "myorg", "mysecret", "marie", "old", "Marie", "false", "Sales"));
            Assert.Equal("ok\n\n", Run("users.txt", "ADDUSER", "myorg", "mysecret", "tomas", "pw", "Tomas", "TRUE", "Support"));
            Assert.Equal("ok\n\n", Run("users.txt", "UPDATEUSER", "myorg", "mysecret", "user.txt"));
            // The server drops password from each listed copy, so the records carry userName,
            // realName, isAdmin and roles in the order they were sent.
            Assert.Equal("ok\n[\n{\"userName\":\"marie\",\"realName\":\"Marie Dvořáková\",\"isAdmin\":true,\"roles\":\"Sales,Support\"}\n"
                + "{\"userName\":\"tomas\",\"realName\":\"Tomas\",\"isAdmin\":true,\"roles\":\"Support\"}\n]\n\n", Run("users.txt", "GETUSERS", "myorg", "mysecret"));
            Assert.Equal("ok\n\n", Run("users.txt", "DELETEUSER", "myorg", "mysecret", "tomas"));
            Assert.Equal("not ok\n404\nuser tomas is missing\n", Run("users.txt", "DELETEUSER", "myorg", "mysecret", "tomas"));
        }

        [Fact]
        public void FoldersAndFolderRights()
        {
            Assert.Equal("ok\n\n", Run("folders.txt", "ADDFOLDER", "myorg", "mysecret", "/Projects", "1"));
            Assert.Equal("ok\n\n", Run("folders.txt", "ADDFOLDER", "myorg", "mysecret", "/Archive", "2"));
            // AddFolder takes an int, so the order is converted before any call; a non-number is
            // expected to give a message with no error code line.
            Assert.Equal("not ok\nFolder order is not a number\n", Run("folders.txt", "ADDFOLDER", "myorg", "mysecret", "/Drafts", "first"));
            Assert.Equal("ok\n\n", Run("folders.txt", "ADDFOLDERRIGHTS", "myorg", "mysecret", "/Projects", "ivan,olga", "Managers"));
            Assert.Equal("ok\n\n", Run("folders.txt", "ADDFOLDERRIGHTS", "myorg", "mysecret", "/Archive", "ivan", "Staff"));
            // UPDATEFOLDERRIGHTS replaces both lists of /Projects; the next line then removes one
            // user and one role, leaving one of each, as the listing shows.
            Assert.Equal("ok\n\n", Run("folders.txt", "UPDATEFOLDERRIGHTS", "myorg", "mysecret", "/Projects", "olga,pavel", "Managers,Staff"));
            Assert.Equal("ok\n\n", Run("folders.txt", "DELETEFOLDERRIGHTS", "myorg", "mysecret", "/Projects", "pavel", "Staff"));
            // Rights are listed as JSON arrays, one record per folder that has any; /Archive keeps
            // what the second ADDFOLDERRIGHTS gave it.
            Assert.Equal("ok\n[\n{\"path\":\"/Projects\",\"users\":[\"olga\"],\"roles\":[\"Managers\"]}\n"
                + "{\"path\":\"/Archive\",\"users\":[\"ivan\"],\"roles\":[\"Staff\"]}\n]\n\n", Run("folders.txt", "GETFOLDERRIGHTS", "myorg", "mysecret"));
            Assert.Equal("ok\n\n", Run("folders.txt", "DELETEFOLDER", "myorg", "mysecret", "/Archive"));
            Assert.Equal("not ok\n404\nfolder /Archive is missing\n", Run("folders.txt", "DELETEFOLDERRIGHTS", "myorg", "mysecret", "/Archive", "ivan", "Staff"));
        }

        [Fact]
        public void ReportsAndReportRights()
        {
            // The contents are plain text so that sizes can be counted: 9, 8, 8 and 9 bytes,
            // giving 9, 8 and 9 for the three single-page reports and 8 + 9 = 17 for the two-page
            // scan.
            File.WriteAllText(Path.Combine(folder, "report.xml"), "<report/>");
            File.WriteAllText(Path.Combine(folder, "invoice.pdf"), "%PDF-1.4");
            File.WriteAllText(Path.Combine(folder, "page1.png"), "page one");
            File.WriteAllText(Path.Combine(folder, "page2.png"), "page two!");

            Assert.Equal("ok\n\n", Run("reports.txt", "UPLOADREPORT", "myorg", "mysecret", "report.xml", "/Sales/Summary", "1"));
            Assert.Equal("ok\n\n", Run("reports.txt", "UPLOADFILE", "myorg", "mysecret", "invoice.pdf", "/Sales/Invoice", "PDF", "2"));
            Assert.Equal("ok\n\n", Run("reports.txt", "UPLOADEXPORTEDFILE", "myorg", "mysecret", "report.xml", "XLSX", "/Sales/Export", "3"));
            // On a new image report, index 0 equals the page count of 0, so the page is appended;
            // the next call inserts page1 before it, giving two pages.
            Assert.Equal("ok\n\n", Run("reports.txt", "UPLOADIMAGEREPORT", "myorg", "mysecret", "page2.png", "/Sales/Scan", "4", "0", "true"));
            Assert.Equal("ok\n\n", Run("reports.txt", "UPLOADIMAGEREPORT", "myorg", "mysecret", "page1.png", "/Sales/Scan", "4", "0", "true"));
            // Index 3 exceeds the 2 pages, so the server answers 400 and leaves the report as it
            // was.
            Assert.Equal("not ok\n400\npage index 3 is beyond the 2 pages of report /Sales/Scan\n", Run("reports.txt", "UPLOADIMAGEREPORT", "myorg", "mysecret", "page1.png", "/Sales/Scan", "4", "3", "false"));
            // Call fails on reading the missing file before sending anything, so the code is 0 and
            // the message is the exception's; /Sales/Missing never appears in the listing.
            Assert.StartsWith("not ok\n0\nCould not find file", Run("reports.txt", "UPLOADREPORT", "myorg", "mysecret", "missing.xml", "/Sales/Missing", "5"));
            Assert.Equal("ok\n[\n{\"path\":\"/Sales/Summary\",\"type\":\"XML\",\"order\":1,\"size\":9,\"pages\":1}\n"
                + "{\"path\":\"/Sales/Invoice\",\"type\":\"PDF\",\"order\":2,\"size\":8,\"pages\":1}\n"
                + "{\"path\":\"/Sales/Export\",\"type\":\"XLSX\",\"order\":3,\"size\":9,\"pages\":1}\n"
                + "{\"path\":\"/Sales/Scan\",\"type\":\"IMAGE\",\"order\":4,\"size\":17,\"pages\":2}\n]\n\n", Run("reports.txt", "GETREPORTS", "myorg", "mysecret", "/Sales"));
            Assert.Equal("ok\n\n", Run("reports.txt", "ADDREPORTRIGHTS", "myorg", "mysecret", "/Sales/Summary", "vera", "Auditors"));
            Assert.Equal("ok\n\n", Run("reports.txt", "ADDREPORTRIGHTS", "myorg", "mysecret", "/Sales/Invoice", "vera,zdenek", "Auditors"));
            Assert.Equal("ok\n[\n{\"path\":\"/Sales/Summary\",\"users\":[\"vera\"],\"roles\":[\"Auditors\"]}\n"
                + "{\"path\":\"/Sales/Invoice\",\"users\":[\"vera\",\"zdenek\"],\"roles\":[\"Auditors\"]}\n]\n\n", Run("reports.txt", "GETREPORTRIGHTS", "myorg", "mysecret"));
            Assert.Equal("ok\n\n", Run("reports.txt", "DELETEREPORT", "myorg", "mysecret", "/Sales/Export"));
            Assert.Equal("not ok\n404\nreport /Sales/Export is missing\n", Run("reports.txt", "DELETEREPORT", "myorg", "mysecret", "/Sales/Export"));
        }

        [Fact]
        public void PropertiesDictionary()
        {
            File.WriteAllText(Path.Combine(folder, "author.txt"), "ID=P10\nName=Author\nType=string\n");
            File.WriteAllText(Path.Combine(folder, "pages.txt"), "id=P11\nname=Pages\ntype=number\n");
            File.WriteAllText(Path.Combine(folder, "writer.txt"), "ID=P10\nName=Writer\nType=string\n");

            Assert.Equal("ok\n\n", Run("dictionary.txt", "ADDPROPERTIESDICTIONARYITEM", "myorg", "mysecret", "author.txt"));
            Assert.Equal("ok\n\n", Run("dictionary.txt", "ADDPROPERTIESDICTIONARYITEM", "myorg", "mysecret", "pages.txt"));
            Assert.Equal("ok\n\n", Run("dictionary.txt", "UPDATEPROPERTIESDICTIONARYITEM", "myorg", "mysecret", "writer.txt"));
            // Both GETPPROPERTIES here and GETPPROPERTIESDICTIONARYITEMS below are expected to
            // list the whole dictionary.
            Assert.Equal("ok\n[\n{\"id\":\"P10\",\"name\":\"Writer\",\"type\":\"string\"}\n{\"id\":\"P11\",\"name\":\"Pages\",\"type\":\"number\"}\n]\n\n", Run("dictionary.txt", "GETPPROPERTIES", "myorg", "mysecret"));
            Assert.Equal("ok\n\n", Run("dictionary.txt", "DELETEPROPERTIESDICTIONARYITEM", "myorg", "mysecret", "P11"));
            Assert.Equal("ok\n[\n{\"id\":\"P10\",\"name\":\"Writer\",\"type\":\"string\"}\n]\n\n", Run("dictionary.txt", "GETPPROPERTIESDICTIONARYITEMS", "myorg", "mysecret"));
        }

        [Fact]
        public void FolderAndReportProperties()
        {
            File.WriteAllText(Path.Combine(folder, "guide.pdf"), "%PDF-1.4");
            // Only the first = separates, so Formula gets the value a=b, as GETFOLDERPROPERTIES
            // shows.
            File.WriteAllText(Path.Combine(folder, "props.txt"), "Owner=Hana\nFormula=a=b\n");

            Assert.Equal("ok\n\n", Run("properties.txt", "ADDFOLDER", "myorg", "mysecret", "/Manuals", "5"));
            Assert.Equal("ok\n\n", Run("properties.txt", "UPLOADFILE", "myorg", "mysecret", "guide.pdf", "/Manuals/Guide", "PDF", "1"));
            Assert.Equal("ok\n\n", Run("properties.txt", "UPDATEFOLDERPROPERTIES", "myorg", "mysecret", "/Manuals", "props.txt"));
            Assert.Equal("ok\n\n", Run("properties.txt", "UPDATEREPORTPROPERTIES", "myorg", "mysecret", "/Manuals/Guide", "props.txt"));
            // Each item loses a different property, so the folder keeps Formula and the report
            // keeps Owner.
            Assert.Equal("ok\n\n", Run("properties.txt", "DELETEFOLDERPROPERTIES", "myorg", "mysecret", "/Manuals", "Owner"));
            Assert.Equal("ok\n\n", Run("properties.txt", "DELETEREPORTPROPERTIES", "myorg", "mysecret", "/Manuals/Guide", "Formula"));
            Assert.Equal("ok\n[\n{\"name\":\"Formula\",\"value\":\"a=b\"}\n]\n\n", Run("properties.txt", "GETFOLDERPROPERTIES", "myorg", "mysecret", "/Manuals"));
            Assert.Equal("ok\n[\n{\"name\":\"Owner\",\"value\":\"Hana\"}\n]\n\n", Run("properties.txt", "GETREPORTPROPERTIES", "myorg", "mysecret", "/Manuals/Guide"));
            Assert.Equal("not ok\n404\nproperty Owner of folder /Manuals is missing\n", Run("properties.txt", "DELETEFOLDERPROPERTIES", "myorg", "mysecret", "/Manuals", "Owner"));
        }

        [Fact]
        public void Organizations()
        {
            File.WriteAllText(Path.Combine(folder, "globex.txt"), "ID=1\nName=Globex Corp\nSubdomain=globex\nAdminUserName=chief\nAdminUserPassword=pw3\nUserQuota=25\n");

            // The new organization's id is expected as the data, shown as a one-item list; ids
            // count up from 1 while the server runs.
            Assert.Equal("ok\n[\n1\n]\n\n", Run("orgs.txt", "ADDORGANIZATION", "admin", "password", "Globex", "globex", "boss", "pw1", "10"));
            Assert.Equal("ok\n[\n2\n]\n\n", Run("orgs.txt", "ADDORGANIZATION", "admin", "password", "Initech", "initech", "bill", "pw2", "5"));
            // A quota of 0 is expected to be refused with a message and no error code line, so the
            // check comes before any call.
            Assert.Equal("not ok\nuser quota must be greater than zero\n", Run("orgs.txt", "ADDORGANIZATION", "admin", "password", "Hooli", "hooli", "gavin", "pw4", "0"));
            // Fields come in the order ADDORGANIZATION sent them, with id last because the server
            // adds it afterwards; after the update, id comes first, as in Organization.
            Assert.Equal("ok\n[\n{\"name\":\"Globex\",\"subdomain\":\"globex\",\"adminUserName\":\"boss\",\"adminUserPassword\":\"pw1\",\"userQuota\":10,\"id\":1}\n]\n\n", Run("orgs.txt", "GETORGANIZATION", "admin", "password", "1"));
            Assert.Equal("ok\n\n", Run("orgs.txt", "UPDATEORGANIZATION", "admin", "password", "globex.txt"));
            Assert.Equal("ok\n\n", Run("orgs.txt", "DELETEORGANIZATION", "admin", "password", "Initech"));
            Assert.Equal("ok\n[\n{\"id\":1,\"name\":\"Globex Corp\",\"subdomain\":\"globex\",\"adminUserName\":\"chief\",\"adminUserPassword\":\"pw3\",\"userQuota\":25}\n]\n\n", Run("orgs.txt", "GETORGANIZATIONS", "admin", "password"));
            Assert.Equal("not ok\n404\norganization Initech is missing\n", Run("orgs.txt", "DELETEORGANIZATION", "admin", "password", "Initech"));
        }

        [Fact]
        public void Arguments()
        {
            // With no arguments at all, or too few to name the action and the credentials, the
            // expected text is the console's, with no line break after not ok.
            Assert.Equal("not okERROR: missing parameters", Run());
            Assert.Equal("not okERROR: too few parameters", Run("few.txt", "GETROLES", "myorg"));
            // The required count includes the output file and the action: five are given where
            // ADDROLE needs six, and the next line refuses six where five are needed.
            Assert.Equal("not ok\nADDROLE requires 6 parameters (outputFile ADDROLE organization secret roleName userList)\n", Run("count.txt", "ADDROLE", "myorg", "mysecret", "Solo"));
            Assert.Equal("not ok\nGETORGANIZATION requires 5 parameters (outputFile GETORGANIZATION username password ID)\n", Run("count.txt", "GETORGANIZATION", "admin", "password", "1", "2"));
            Assert.Equal("not ok\nunknown action: RENAMEROLE\n", Run("unknown.txt", "RENAMEROLE", "myorg", "mysecret"));
        }
    }
}
