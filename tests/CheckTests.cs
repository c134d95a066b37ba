using System.Collections.Concurrent;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Welsavel.Monitoring.HealthCheck.Abstractions;
using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;
using Xunit;

namespace Welsavel.Monitoring.HealthCheck.Tests;

/// <summary>
/// Every check kind against the servers that stubs/servers.sh starts on 127.0.0.1, and a web
/// server of the test's own that records the requests of the URL checks.
/// </summary>
public class CheckTests : IAsyncLifetime
{
    const string Sql = "Server=127.0.0.1,1433;User Id=sa;Password=any;Encrypt=false;Pooling=false";
    readonly ConcurrentQueue<string> _requests = new();
    WebApplication? _web;
    string _url = "";

    public async Task InitializeAsync()
    {
        _web = WebApplication.Create();
        _web.Urls.Add("http://127.0.0.1:0");
        _web.Run(context =>
        {
            _requests.Enqueue($"{context.Request.Method} {context.Request.Path}");
            return Task.CompletedTask;
        });
        await _web.StartAsync();
        _url = _web.Urls.Single();
    }

    public async Task DisposeAsync() => await _web!.DisposeAsync();

    static void AssertAllHealthy(int status, System.Text.Json.JsonElement report, int kinds)
    {
        var entries = report.GetProperty("dependencies").EnumerateArray().ToList();
        Assert.True(entries.All(e => e.GetProperty("status").GetString() == "Healthy"), report.ToString());
        Assert.Equal(kinds, entries.Count);
        Assert.Equal(200, status);
    }

    [Fact]
    public async Task EveryKindIsHealthyFromCode()
    {
        var (status, report) = await TestApp.ReportAsync(o =>
        {
            o.Configurations.Add("sql", new SqlConfig { ConnectionString = Sql });
            o.Configurations.Add("url", new UrlConfig { URL = $"{_url}/one", HttpMethod = "GET" });
            o.Configurations.Add("url-group", new UrlConfig { Group = [new() { URL = $"{_url}/two" }] });
            o.Configurations.Add("rabbitmq", new RabbitMQConfig { ConnectionString = "amqp://guest:guest@127.0.0.1:5673/" });
            o.Configurations.Add("folder", new DirectoryConfig { Path = Path.GetTempPath() });
            o.Configurations.Add("ftp", new FtpConfig { Host = "ftp://127.0.0.1:2121/", Username = "monitor", Password = "monitor-pass" });
            o.Configurations.Add("sftp", new FtpConfig { Host = "127.0.0.1", Port = "2222", Username = "monitor", Password = "monitor-pass", IsSecureFtp = true });
            o.Configurations.Add("redis", new RedisConfig { ConnectionString = "127.0.0.1:6379" });
            o.Configurations.Add("couchdb", new CouchDbConfig { ServerUri = "http://127.0.0.1:5984/", Database = "monitoring", Username = "monitor", Password = "monitor-pass" });
            o.Configurations.Add("smtp", new SmtpConfig { Host = "127.0.0.1", Port = 2525, Username = "monitor", Password = "monitor-pass" });
            o.Configurations.Add("ssl", new SslConfig { Host = "localhost", CheckLeftDays = 30 });
        });

        AssertAllHealthy(status, report, 11);
    }

    [Fact]
    public async Task EveryKindIsHealthyFromConfiguration()
    {
        var values = new Dictionary<string, string>
        {
            ["SQL:sql:ConnectionString"] = "Server=${Servers:Host},1433;User Id=sa;Password=any;Encrypt=false;Pooling=false",
            ["URL:url:URL"] = $"{_url}/one",
            ["URL:url-group:Group:0:URL"] = $"{_url}/two",
            ["RabbitMQ:rabbitmq:ConnectionString"] = "amqp://guest:guest@${Servers:Host}:5673/",
            ["Directory:folder:Path"] = "${Servers:Folder}",
            ["FTP:ftp:Host"] = "ftp://${Servers:Host}:2121/",
            ["FTP:sftp:Host"] = "${Servers:Host}",
            ["FTP:sftp:Port"] = "2222",
            ["FTP:sftp:IsSecureFtp"] = "true",
            ["Redis:redis:ConnectionString"] = "${Servers:Host}:6379",
            ["CouchDb:couchdb:ServerUri"] = "http://${Servers:Host}:5984",
            ["CouchDb:couchdb:Database"] = "monitoring",
            ["SMTP:smtp:Host"] = "${Servers:Host}",
            ["SMTP:smtp:Port"] = "2525",
            ["SSL:ssl:Host"] = "localhost",
        };
        foreach (var check in new[] { "FTP:ftp", "FTP:sftp", "CouchDb:couchdb", "SMTP:smtp" })
            (values[$"{check}:Username"], values[$"{check}:Password"]) = ("monitor", "${Servers:Password}");
        var configuration = values.ToDictionary(v => $"Monitoring:HealthCheck:{v.Key}", v => (string?)v.Value);
        configuration["Servers:Host"] = "127.0.0.1";
        configuration["Servers:Folder"] = Path.GetTempPath();
        configuration["Servers:Password"] = "monitor-pass";

        var (status, report) = await TestApp.ReportAsync(o => o.ReadFromConfig = true, configuration);

        AssertAllHealthy(status, report, 11);
    }

    [Fact]
    public async Task FailingChecksReportTheirFailureStatus()
    {
        var (status, report) = await TestApp.ReportAsync(o =>
        {
            o.Configurations.Add("couchdb", new CouchDbConfig { ServerUri = "http://127.0.0.1:5984", Database = "monitoring", Username = "monitor", Password = "wrong", Failure = "Degraded", Tags = "db" });
            o.Configurations.Add("ftp", new FtpConfig { Host = "ftp://127.0.0.1:2121/", Username = "monitor", Password = "wrong" });
            o.Configurations.Add("sftp", new FtpConfig { Host = "127.0.0.1", Port = "2222", Username = "monitor", Password = "wrong", IsSecureFtp = true });
            o.Configurations.Add("folder", new DirectoryConfig { Path = "/no/such/folder" });
            o.Configurations.Add("ssl", new SslConfig { Host = "localhost", CheckLeftDays = 365 });
        });

        Assert.Equal(503, status);
        Assert.Equal("Degraded", report.Entry("couchdb").GetProperty("status").GetString());
        Assert.Equal("db", report.Entry("couchdb").GetProperty("tags")[0].GetString());
        foreach (var name in new[] { "ftp", "sftp", "folder", "ssl" })
        {
            Assert.Equal("Unhealthy", report.Entry(name).GetProperty("status").GetString());
            Assert.True(report.Entry(name).TryGetProperty("exception", out _), name);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task UrlGroupSendsEachEntryItsOwnMethod(bool fromConfiguration)
    {
        var path = $"/group-{fromConfiguration}";
        var configuration = new Dictionary<string, string?>
        {
            ["Monitoring:HealthCheck:URL:group:Group:0:URL"] = $"{_url}{path}/get",
            ["Monitoring:HealthCheck:URL:group:Group:0:HttpMethod"] = "GET",
            ["Monitoring:HealthCheck:URL:group:Group:1:URL"] = $"{_url}{path}/post",
            ["Monitoring:HealthCheck:URL:group:Group:1:HttpMethod"] = "POST",
        };

        await TestApp.ReportAsync(o =>
        {
            o.ReadFromConfig = fromConfiguration;
            if (!fromConfiguration)
                o.Configurations.Add("group", new UrlConfig { Group = [new() { URL = $"{_url}{path}/get", HttpMethod = "GET" }, new() { URL = $"{_url}{path}/post", HttpMethod = "POST" }] });
        }, configuration);

        Assert.Equal(new[] { $"GET {path}/get", $"POST {path}/post" }, _requests.Where(r => r.Contains(path)).Order());
    }
}
