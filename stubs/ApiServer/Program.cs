// Stand-in for the two web services that ProductStoreClient calls through RICAPIClientLib: the user service
// (/UserAPI) and the organization service (/CustomerAPI). It keeps all in memory while it runs and accepts any
// credentials, for it is no sign-in service. Start it with: dotnet run --project stubs/ApiServer
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

Dictionary<string, JsonObject> roles = new Dictionary<string, JsonObject>();
Dictionary<string, JsonObject> users = new Dictionary<string, JsonObject>();
Dictionary<string, Node> folders = new Dictionary<string, Node>();
Dictionary<string, Node> reports = new Dictionary<string, Node>();
Dictionary<string, JsonObject> properties = new Dictionary<string, JsonObject>();
Dictionary<string, JsonObject> organizations = new Dictionary<string, JsonObject>();
int lastOrganizationID = 0;
object state = new object();

// Records keep their letters as they are, so a name with diacritics reads the same in the program's output.
JsonSerializerOptions jsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web) { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
WebApplication app = WebApplication.CreateBuilder(args).Build();
app.MapPost("/{service}/{method}", (string service, string method, JsonObject arguments) =>
{
    // One call at a time, for the state is plain dictionaries.
    lock (state)
    {
        return Results.Json(Handle(service + "/" + method, arguments), jsonOptions);
    }
});
app.Run("http://localhost:5080");

Answer Handle(string call, JsonObject arguments)
{
    switch (call)
    {
        case "UserAPI/AddRole":
            return Add(roles, "role", Text(arguments, "roleName"), new JsonObject { ["name"] = Text(arguments, "roleName"), ["users"] = Text(arguments, "userList") });
        case "UserAPI/UpdateRole":
            return Replace(roles, "role", Text(arguments, "roleName"), new JsonObject { ["name"] = Text(arguments, "roleName"), ["users"] = Text(arguments, "userList") });
        case "UserAPI/DeleteRole":
            return Delete(roles, "role", Text(arguments, "roleName"));
        case "UserAPI/GetRoles":
            return Ok(roles.Values);
        case "UserAPI/AddUser":
            return Add(users, "user", Text(arguments, "userName"), arguments);
        case "UserAPI/UpdateUser":
            return Replace(users, "user", Text(arguments, "userName"), arguments);
        case "UserAPI/DeleteUser":
            return Delete(users, "user", Text(arguments, "userName"));
        case "UserAPI/GetUsers":
            return Ok(users.Values.Select(user => { JsonObject record = user.DeepClone().AsObject(); record.Remove("password"); return record; }));
        case "UserAPI/AddFolder":
            return Add(folders, "folder", Text(arguments, "folderFullPath"), new Node { Order = int.Parse(Text(arguments, "order")) });
        case "UserAPI/DeleteFolder":
            return Delete(folders, "folder", Text(arguments, "folderFullPath"));
        case "UserAPI/AddFolderRights":
        case "UserAPI/UpdateFolderRights":
        case "UserAPI/DeleteFolderRights":
            return Rights(folders, "folder", Text(arguments, "folderFullPath"), call.Substring(8, 3), arguments);
        case "UserAPI/GetFolderRights":
            return ListRights(folders);
        case "UserAPI/AddReportRights":
        case "UserAPI/UpdateReportRights":
        case "UserAPI/DeleteReportRights":
            return Rights(reports, "report", Text(arguments, "reportFullPath"), call.Substring(8, 3), arguments);
        case "UserAPI/GetReportRights":
            return ListRights(reports);
        case "UserAPI/UploadReport":
            return Upload(arguments, "XML");
        case "UserAPI/UploadFile":
        case "UserAPI/UploadExportedFile":
            return Upload(arguments, Text(arguments, "type"));
        case "UserAPI/UploadImageReport":
            return UploadImage(arguments);
        case "UserAPI/DeleteReport":
            return Delete(reports, "report", Text(arguments, "reportFullPath"));
        case "UserAPI/GetReports":
            return Ok(reports.Where(report => report.Key.StartsWith(Text(arguments, "fullPath") ?? "")).Select(report => new { path = report.Key, type = report.Value.Type, order = report.Value.Order, size = report.Value.Pages.Sum(page => page.Length), pages = report.Value.Pages.Count }));
        case "UserAPI/AddProperty":
            return Add(properties, "property", Text(arguments, "id"), arguments);
        case "UserAPI/UpdateProperty":
            return Replace(properties, "property", Text(arguments, "id"), arguments);
        case "UserAPI/DeleteProperty":
            return Delete(properties, "property", Text(arguments, "propertyID"));
        case "UserAPI/GetProperties":
            return Ok(properties.Values);
        case "UserAPI/UpdateFolderProperties":
        case "UserAPI/GetFolderProperties":
        case "UserAPI/DeleteFolderProperties":
            return ItemProperties(folders, "folder", Text(arguments, "folderPath"), call.Substring(8, 3), arguments);
        case "UserAPI/UpdateReportProperties":
        case "UserAPI/GetReportProperties":
        case "UserAPI/DeleteReportProperties":
            return ItemProperties(reports, "report", Text(arguments, "reportPath"), call.Substring(8, 3), arguments);
        case "CustomerAPI/AddOrganization":
            if (organizations.Values.Any(organization => Text(organization, "name") == Text(arguments, "name")))
                return Fail(409, "organization " + Text(arguments, "name") + " exists");
            arguments["id"] = ++lastOrganizationID;
            organizations[arguments["id"].ToString()] = arguments;
            return Ok(lastOrganizationID);
        case "CustomerAPI/GetOrganization":
            return organizations.TryGetValue(Text(arguments, "id"), out JsonObject found) ? Ok(found) : Fail(404, "organization " + Text(arguments, "id") + " is missing");
        case "CustomerAPI/GetOrganizations":
            return Ok(organizations.Values);
        case "CustomerAPI/UpdateOrganization":
            return Replace(organizations, "organization", Text(arguments, "id"), arguments);
        case "CustomerAPI/DeleteOrganization":
            string id = organizations.FirstOrDefault(organization => Text(organization.Value, "name") == Text(arguments, "orgName")).Key;
            return id != null && organizations.Remove(id) ? Ok("ok") : Fail(404, "organization " + Text(arguments, "orgName") + " is missing");
        default:
            return Fail(404, "unknown method " + call);
    }
}

// Reads an argument as text, whatever JSON value carries it; null when it is absent.
string Text(JsonObject arguments, string name)
{
    return arguments[name]?.ToString();
}

Answer Ok(object data)
{
    return new Answer(true, data, 0, null);
}

Answer Fail(int errorCode, string errorMessage)
{
    return new Answer(false, null, errorCode, errorMessage);
}

Answer Add<T>(Dictionary<string, T> items, string what, string key, T item)
{
    if (!items.TryAdd(key, item))
        return Fail(409, what + " " + key + " exists");
    return Ok("ok");
}

Answer Replace<T>(Dictionary<string, T> items, string what, string key, T item)
{
    if (!items.ContainsKey(key))
        return Fail(404, what + " " + key + " is missing");
    items[key] = item;
    return Ok("ok");
}

Answer Delete<T>(Dictionary<string, T> items, string what, string key)
{
    if (!items.Remove(key))
        return Fail(404, what + " " + key + " is missing");
    return Ok("ok");
}

// Add puts the listed users and roles among the rights, Upd(ate) replaces them, Del(ete) takes them away.
Answer Rights(Dictionary<string, Node> items, string what, string path, string change, JsonObject arguments)
{
    if (!items.TryGetValue(path, out Node item))
        return Fail(404, what + " " + path + " is missing");
    item.Users = ChangeList(item.Users, change, Text(arguments, "userList"));
    item.Roles = ChangeList(item.Roles, change, Text(arguments, "roleList"));
    return Ok("ok");
}

List<string> ChangeList(List<string> current, string change, string list)
{
    string[] names = (list ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    if (change == "Add")
        return current.Union(names).ToList();
    if (change == "Del")
        return current.Except(names).ToList();
    return names.Distinct().ToList();
}

Answer ListRights(Dictionary<string, Node> items)
{
    return Ok(items.Where(item => item.Value.Users.Count + item.Value.Roles.Count > 0).Select(item => new { path = item.Key, users = item.Value.Users, roles = item.Value.Roles }));
}

Answer Upload(JsonObject arguments, string type)
{
    reports[Text(arguments, "remotePath")] = new Node { Type = type, Order = int.Parse(Text(arguments, "order")), Pages = { Convert.FromBase64String(Text(arguments, "content")) } };
    return Ok("ok");
}

// An image report holds pages: insert puts the image before page pageIndex, otherwise it replaces that page;
// pageIndex equal to the page count appends.
Answer UploadImage(JsonObject arguments)
{
    string path = Text(arguments, "remotePath");
    if (!reports.TryGetValue(path, out Node report))
        report = new Node { Type = "IMAGE" };
    int pageIndex = int.Parse(Text(arguments, "pageIndex"));
    if (pageIndex > report.Pages.Count)
        return Fail(400, "page index " + pageIndex + " is beyond the " + report.Pages.Count + " pages of report " + path);

    byte[] image = Convert.FromBase64String(Text(arguments, "content"));
    if (pageIndex == report.Pages.Count || Text(arguments, "insert") == "true")
        report.Pages.Insert(pageIndex, image);
    else
        report.Pages[pageIndex] = image;
    report.Order = int.Parse(Text(arguments, "order"));
    reports[path] = report;
    return Ok("ok");
}

// Upd(ate) sets the given name/value pairs, Get lists them, Del(ete) removes the one named propName.
Answer ItemProperties(Dictionary<string, Node> items, string what, string path, string change, JsonObject arguments)
{
    if (!items.TryGetValue(path, out Node item))
        return Fail(404, what + " " + path + " is missing");
    if (change == "Get")
        return Ok(item.Properties.Select(property => new { name = property.Key, value = property.Value }));
    if (change == "Del")
        return item.Properties.Remove(Text(arguments, "propName")) ? Ok("ok") : Fail(404, "property " + Text(arguments, "propName") + " of " + what + " " + path + " is missing");

    foreach (KeyValuePair<string, JsonNode> property in arguments["properties"].AsObject())
        item.Properties[property.Key] = property.Value?.ToString();
    return Ok("ok");
}

record Answer(bool IsOK, object Data, int ErrorCode, string ErrorMessage);

// A folder or a report: its order, rights and properties; a report also has a type and its content as pages.
class Node
{
    public int Order;
    public string Type;
    public List<byte[]> Pages = new List<byte[]>();
    public List<string> Users = new List<string>();
    public List<string> Roles = new List<string>();
    public Dictionary<string, string> Properties = new Dictionary<string, string>();
}
