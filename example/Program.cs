using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;

var builder = WebApplication.CreateBuilder(args);
builder.Services.SetupWelsavelHealthChecks(options =>
{
    // Checks, identity and publisher from the "Monitoring" section of appsettings.json ...
    options.ReadFromConfig = true;
    // ... and one check from code.
    options.Configurations.Add("temp-folder", new DirectoryConfig { Path = Path.GetTempPath(), Tags = "disk" });
});

var app = builder.Build();
app.UseIsAlive();
app.UseWelsavelHealthCheck();
app.Run();
