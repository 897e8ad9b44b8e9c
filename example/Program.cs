// Signs in to a RenlaTo server, prints the signed-in user's server info, then creates a queue and
// reads it back by name.
// Usage: dotnet run --project example -- <server url> <user name> <password>
using RenlaTo.Platform.SDK.Api.General;
using RenlaTo.Platform.SDK.HelperMethods.Server;
using RenlaTo.Platform.SDK.Model.General.Auth;
using RenlaTo.Platform.SDK.Model.Server.Queues;

if (args.Length < 3)
{
    Console.Error.WriteLine("Usage: dotnet run --project example -- <server url> <user name> <password>");
    return 1;
}
var (serverUrl, userName, password) = (args[0], args[1], args[2]);

var signIn = (await new AuthApi(serverUrl, null, true, null)
    .GetEnterpriseToken("1", new Login { UserName = userName, Password = password })).Data;
var userInfo = new UserInfo
{
    ServerUrl = serverUrl,
    LighthouseUrl = serverUrl,
    HeartbeatUrl = serverUrl,
    ApiVersion = "1",
    Token = signIn.Token,
    RefreshToken = signIn.RefreshToken
};

var serverInfo = (await new AuthApi(serverUrl, null, true, null).GetServerInfo(userInfo)).Data;
Console.WriteLine($"Signed in as {serverInfo.UserName} <{serverInfo.Email}>, person {serverInfo.PersonId}");
foreach (var organization in serverInfo.MyOrganizations ?? new())
    Console.WriteLine($"Organization: {organization.Name}{(organization.IsAdministrator == true ? " (administrator)" : "")}");

var queueName = "Example-Queue-" + DateTime.UtcNow.ToString("yyyyMMddHHmmss");
QueueMethods.CreateQueue(userInfo, new Queue { Name = queueName, Description = "Made by the example", MaxRetryCount = 2 });
Console.WriteLine("Queue read back by name:");
Console.WriteLine(QueueMethods.GetQueueByName(userInfo, queueName));
return 0;
