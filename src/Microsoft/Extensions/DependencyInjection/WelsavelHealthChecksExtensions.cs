using Welsavel.Monitoring.Abstractions;
using Welsavel.Monitoring.HealthCheck;
using Welsavel.Monitoring.HealthCheck.Abstractions;
using Welsavel.Monitoring.HealthCheck.Abstractions.Configurations;
using Welsavel.Monitoring.HealthCheck.Extensions;
using Welsavel.Monitoring.HealthCheck.Publisher;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using HealthChecks.Network;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class WelsavelHealthChecksExtensions
    {
        private const string HEALTH_CHECK_SECTION_KEY = "HealthCheck";
        private const string MONITORING_SECTION_KEY = "Monitoring";

        /// <summary>
        /// Adds a health publisher to the <see cref="IHealthChecksBuilder"/>.
        /// </summary>
        /// <param name="builder">The <see cref="IHealthChecksBuilder"/>.</param>
        /// <param name="period">The period</param>
        private static void AddWelsavelPublisher(this IHealthChecksBuilder builder, RabbitMqOptions options, int? period = default)
        {
            // A null options object registers nothing, so without RabbitMQ settings no publisher
            // runs.
            if (options is not null)
            {
                // Copies the fields one by one into the options, so later edits to the passed
                // object after this call still reach the publisher, since the delegate reads it
                // when options are built.
                builder.Services.Configure<RabbitMqOptions>(x =>
                {
                    x.HostName = options.HostName;
                    x.Port = options.Port;
                    x.UserName = options.UserName;
                    x.Password = options.Password;
                    x.VirtualHost = options.VirtualHost;
                });

                // Without a period the HealthCheckPublisherOptions default is kept; the value is
                // in seconds, so 30 gives a period of 00:00:30.
                if (period != null)
                {
                    builder.Services.Configure<HealthCheckPublisherOptions>(publisherOptions =>
                    {
                        publisherOptions.Period = TimeSpan.FromSeconds((double)period);
                    });
                }

                // TryAddEnumerable keeps a single publisher when both configuration and code set one.
                builder.Services.TryAddEnumerable(ServiceDescriptor.Singleton<IHealthCheckPublisher, WelsavelRabbitMqPublisher>());
            }
        }

        /// <summary>
        /// Runs the caller's delegate first, then registers one check per named entry in
        /// Configurations; entries of a type not matched by the switch are silently skipped.
        /// </summary>
        private static (IHealthChecksBuilder, HealthChecksBuilder) InitializeHealthCheck(IServiceCollection services, Action<HealthChecksBuilder> options)
        {
            var builder = services.AddHealthChecks();
            var opt = new HealthChecksBuilder();
            options(opt);
            // Application parameters are set only if at least one identifying value was given.
            if (opt.ApplicationId is not null || opt.Description is not null || opt.DomainName is not null)
            {
                services.Configure<ApplicationParameters>(p =>
                {
                    // Same rule as from configuration: DomainName takes precedence over
                    // ApplicationId and Description.
                    p.ApplicationId = opt.DomainName is null ? opt.ApplicationId : ApplicationIdUtility.Build(opt.DomainName);
                    p.Description = opt.DomainName is null ? opt.Description : $"{opt.DomainName} application";
                    p.DomainName = opt.DomainName;
                });
            }


            foreach (var (name, check) in opt.Configurations)
            {
                switch (check)
                {
                    case SqlConfig config:
                        AddSql(builder, name, config);
                        break;
                    case UrlConfig config:
                        AddUrl(builder, name, config);
                        break;
                    case RabbitMQConfig config:
                        AddRabbitMq(builder, name, config);
                        break;
                    case DirectoryConfig config:
                        AddDirectory(builder, name, config);
                        break;
                    case FtpConfig config:
                        AddFtp(builder, name, config);
                        break;
                    case RedisConfig config:
                        AddRedis(builder, name, config);
                        break;
                    case CouchDbConfig config:
                        AddCouchDb(builder, name, config);
                        break;
                    case SmtpConfig config:
                        AddSmtp(builder, name, config);
                        break;
                    case SslConfig config:
                        AddSsl(builder, name, config);
                        break;
                }
            }
            return (builder, opt);
        }

        private static void AddHealthCheckFromConfig(this IServiceCollection services, IHealthChecksBuilder builder, IConfiguration configuration)
        {
            var monitoringConfig = new MonitoringConfiguration<WelsavelHealthChecksConfiguration>();
            var monitoringSection = configuration.GetSection(MONITORING_SECTION_KEY);


            // Without a "Monitoring" section nothing from configuration is registered, not even
            // the publisher.
            if (!monitoringSection.Exists())
                return;

            monitoringSection.Bind(monitoringConfig);

            var healthCheckOptions = new WelsavelHealthChecksConfiguration();
            var healthCheckSection = monitoringSection.GetSection(HEALTH_CHECK_SECTION_KEY);
            healthCheckSection.Bind(healthCheckOptions);

            // The section is bound before the existence check; binding a missing section leaves
            // the defaults, and this return then skips every check from configuration and the
            // publisher.
            if (!healthCheckSection.Exists())
                return;

            // Links the bound health-check settings into the monitoring object so both hold the
            // same instance.
            monitoringConfig.Config = healthCheckOptions;

            // When DomainName is set it wins: the application id is built from it and the
            // description becomes "<DomainName> application", ignoring ApplicationId and
            // Description.
            services.Configure<ApplicationParameters>(p =>
            {
                p.ApplicationId = monitoringConfig.DomainName is null ? monitoringConfig.ApplicationId : ApplicationIdUtility.Build(monitoringConfig.DomainName);
                p.Description = monitoringConfig.DomainName is null ? monitoringConfig.Description : $"{monitoringConfig.DomainName} application";
                p.DomainName = monitoringConfig.DomainName;
            });

            AddSqlFromConfig(builder, configuration, healthCheckOptions);
            AddFtpFromConfig(builder, configuration, healthCheckOptions);
            AddRedisFromConfig(builder, configuration, healthCheckOptions);
            AddDirectoryFromConfig(builder, configuration, healthCheckOptions);
            AddRabbitMqFromConfig(builder, configuration, healthCheckOptions);
            AddUrlFromConfig(builder, configuration, healthCheckOptions);
            AddCouchDbFromConfig(builder, configuration, healthCheckOptions);
            AddSslFromConfig(builder, configuration, healthCheckOptions);
            AddSmtpFromConfig(builder, configuration, healthCheckOptions);

            // Publisher settings come from the "Monitoring" section, the period from its
            // "HealthCheck" subsection; a null publisher registers nothing.
            AddWelsavelPublisher(builder, monitoringConfig.Publisher, period: healthCheckOptions.Period);
        }

        public static IServiceCollection SetupWelsavelHealthChecks(
            this IServiceCollection services,
            Action<HealthChecksBuilder> options)
        {
            var (builder, opt) = InitializeHealthCheck(services, options);

            // Configuration is read before the publisher from code is added; when both are set the
            // options of both are applied to the one publisher.
            if (opt.ReadFromConfig)
                AddHealthCheckFromConfig(services, builder);

            if (opt.PublisherOptions is not null)
                AddWelsavelPublisher(builder, opt.PublisherOptions);

            return services;
        }

        private static void AddHealthCheckFromConfig(this IServiceCollection services, IHealthChecksBuilder builder)
        {
            // A temporary provider is built from the registrations made so far, only to read
            // IConfiguration; it is not disposed, since that would dispose the application's
            // configuration, which the checks keep, and stop it reloading.
            var serviceProvider = services.BuildServiceProvider();
            using var scope = serviceProvider.CreateScope();
            var configuration = scope.ServiceProvider.GetService<IConfiguration>();
            services.AddHealthCheckFromConfig(builder, configuration);
        }

        private static void AddCouchDbFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.CouchDb is not null)
            {
                foreach (var couchdb in healthCheckOptions.CouchDb)
                {
                    builder.AddUrlGroup(
                        uri: new Uri($"{couchdb.Value.ServerUri.ValueByExpression(configuration).TrimEnd('/')}/{couchdb.Value.Database.ValueByExpression(configuration)}"),
                        httpMethod: HttpMethod.Head,
                        name: couchdb.Key,
                        failureStatus: couchdb.Value.CastStatus(),
                        tags: couchdb.Value.Tags2Enumerable(),
                        timeout: default,
                        configureClient: (sp, client) =>
                        {
                            // Basic authentication header is "user:password" in UTF-8, Base64
                            // encoded; TryAddWithoutValidation keeps the value as is without
                            // header parsing.
                            client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Join(":", couchdb.Value.Username.ValueByExpression(configuration), couchdb.Value.Password.ValueByExpression(configuration))))}");
                        }
                    );
                }
            }
        }

        private static void AddUrlFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.URL is not null)
            {
                foreach (var url in healthCheckOptions.URL)
                {
                    if (url.Value.Group is not null)
                    {
                        builder.AddUrlGroup(opt =>
                        {
                            // Entries whose URL cannot be parsed are skipped instead of failing
                            // start-up; the lambda's parsed result is discarded and the string is
                            // parsed again below.
                            foreach (var g in url.Value.Group.Where(x => Uri.TryCreate(x.URL.ValueByExpression(configuration), UriKind.RelativeOrAbsolute, out _)))
                            {
                                // Each entry is sent with its own method.
                                opt.AddUri(new Uri(g.URL.ValueByExpression(configuration)), setup => setup.UseHttpMethod(GetHttpMethod(g.HttpMethod)));
                            }
                        },
                        name: url.Key,
                        failureStatus: url.Value.CastStatus(),
                        tags: url.Value.Tags2Enumerable()
                        );
                    }
                    else
                    {
                        // A single URL that does not parse registers no check at all and gives no
                        // error.
                        if (Uri.TryCreate(url.Value.URL.ValueByExpression(configuration), UriKind.RelativeOrAbsolute, out var result))
                        {
                            builder.AddUrlGroup(
                            uri: result,
                            httpMethod: GetHttpMethod(url.Value.HttpMethod),
                            name: url.Key,
                            failureStatus: url.Value.CastStatus(),
                            tags: url.Value.Tags2Enumerable()
                            );
                        }
                    }
                }
            }
        }

        private static void AddRabbitMqFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.RabbitMQ is not null)
            {
                foreach (var rabbit in healthCheckOptions.RabbitMQ)
                {
                    builder.AddRabbitMQ(
                       rabbitConnectionString: rabbit.Value.ConnectionString.ValueByExpression(configuration),
                       name: rabbit.Key,
                       failureStatus: rabbit.Value.CastStatus(),
                       tags: rabbit.Value.Tags2Enumerable()
                       );
                }
            }
        }

        private static void AddDirectoryFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.Directory is not null)
            {
                foreach (var directory in healthCheckOptions.Directory)
                {
#if NETCOREAPP3_1 || NET5_0
                    // On netcoreapp3.1 and net5.0 builds the inline check stands in for the folder
                    // check, so each configured directory yields one registration.
                    AddFolderForNetCore3_1_OR_5_0(directory, builder, configuration);
#else
                    builder.AddFolder(setup =>
                    {
                        setup.AddFolder(directory.Value.Path.ValueByExpression(configuration));
                    },
                        name: directory.Key,
                        failureStatus: directory.Value.CastStatus(),
                        tags: directory.Value.Tags2Enumerable()
                        );
#endif
                }
            }
        }
        private static void AddRedisFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.Redis is not null)
            {
                foreach (var redis in healthCheckOptions.Redis)
                {
                    builder.AddRedis(redis.Value.ConnectionString.ValueByExpression(configuration),
                        name: redis.Key,
                        failureStatus: redis.Value.CastStatus(),
                        tags: redis.Value.Tags2Enumerable()
                        );
                }
            }
        }
        private static void AddFtpFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.FTP is not null)
            {
                foreach (var ftp in healthCheckOptions.FTP)
                {
                    // Only SFTP uses the port; plain FTP connects with the host value alone.
                    if (ftp.Value.IsSecureFtp)
                    {
                        builder.AddSftpHealthCheck(setup =>
                        {
                            // int.Parse throws at check setup if Port is missing or not a number.
                            var config = new SftpConfigurationBuilder(ftp.Value.Host.ValueByExpression(configuration), int.Parse(ftp.Value.Port.ValueByExpression(configuration)), userName: ftp.Value.Username.ValueByExpression(configuration))
                                                .AddPasswordAuthentication(ftp.Value.Password.ValueByExpression(configuration))
                                                .Build();
                            setup.AddHost(config);
                        },
                        name: ftp.Key,
                        failureStatus: ftp.Value.CastStatus(),
                        tags: ftp.Value.Tags2Enumerable()
                        );
                    }
                    else
                    {
                        builder.AddFtpHealthCheck(setup =>
                        {
                            setup.AddHost(
                                host: ftp.Value.Host.ValueByExpression(configuration),
                                createFile: false,
                                credentials: new NetworkCredential(ftp.Value.Username.ValueByExpression(configuration), ftp.Value.Password.ValueByExpression(configuration)));
                        },
                        name: ftp.Key,
                        failureStatus: ftp.Value.CastStatus(),
                        tags: ftp.Value.Tags2Enumerable()
                        );
                    }
                }
            }
        }
        private static void AddSqlFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.SQL is not null)
            {
                foreach (var sql in healthCheckOptions.SQL)
                {
                    builder.AddSqlServer(
                        connectionString: sql.Value.ConnectionString.ValueByExpression(configuration),
                        name: sql.Key,
                        failureStatus: sql.Value.CastStatus(),
                        tags: sql.Value.Tags2Enumerable()
                        );
                }
            }
        }

        private static void AddSslFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.SSL is not null)
            {
                foreach (var ssl in healthCheckOptions.SSL)
                {
                    builder.AddSslHealthCheck(setup =>
                    {
                        // Without CheckLeftDays the check uses 60 days as the warning threshold
                        // for certificate expiry.
                        setup.AddHost(host: ssl.Value.Host.ValueByExpression(configuration), checkLeftDays: ssl.Value.CheckLeftDays ?? 60);
                    },
                        name: ssl.Key,
                        failureStatus: ssl.Value.CastStatus(),
                        tags: ssl.Value.Tags2Enumerable()
                        );
                }
            }
        }


        private static void AddSmtpFromConfig(IHealthChecksBuilder builder, IConfiguration configuration, WelsavelHealthChecksConfiguration healthCheckOptions)
        {
            if (healthCheckOptions.SMTP is not null)
            {
                foreach (var smtp in healthCheckOptions.SMTP)
                {
                    builder.AddSmtpHealthCheck(setup =>
                    {
                        setup.Host = smtp.Value.Host.ValueByExpression(configuration);
                        // A missing port keeps the library default already on the options.
                        setup.Port = smtp.Value.Port ?? setup.Port;
                        // Login is attempted only when both user name and password are given; one
                        // alone means an anonymous check.
                        if (smtp.Value.Username is not null && smtp.Value.Password is not null)
                        {
                            setup.LoginWith(smtp.Value.Username.ValueByExpression(configuration), smtp.Value.Password.ValueByExpression(configuration));
                        }
                    },
                        name: smtp.Key,
                        failureStatus: smtp.Value.CastStatus(),
                        tags: smtp.Value.Tags2Enumerable()
                        );
                }
            }
        }

        private static void AddSql(IHealthChecksBuilder builder, string name, SqlConfig config)
        {
            builder.AddSqlServer(
                connectionString: config.ConnectionString,
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
        }

        /// <summary>
        /// Matching ignores case; null or any unlisted verb, such as "patch" or "options", falls
        /// back to HEAD.
        /// </summary>
        private static HttpMethod GetHttpMethod(string httpMethod)
        {
            return httpMethod?.ToLower() switch
            {
                "get" => HttpMethod.Get,
                "post" => HttpMethod.Post,
                "delete" => HttpMethod.Delete,
                "head" => HttpMethod.Head,
                "trace" => HttpMethod.Trace,
                "put" => HttpMethod.Put,
                _ => HttpMethod.Head,
            };
        }

        private static void AddUrl(IHealthChecksBuilder builder, string name, UrlConfig config)
        {
            if (config.Group is not null)
            {
                builder.AddUrlGroup(opt =>
                {
                    // Unlike the configuration path, an invalid URL here makes new Uri throw
                    // during setup.
                    config.Group.ToList().ForEach(g =>
                    {
                        opt.AddUri(new Uri(g.URL), setup => setup.UseHttpMethod(GetHttpMethod(g.HttpMethod)));
                    });
                },
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
            }
            else
            {
                builder.AddUrlGroup(
                    uri: new Uri(config.URL),
                    httpMethod: GetHttpMethod(config.HttpMethod),
                    name: name,
                    failureStatus: config.CastStatus(),
                    tags: config.Tags2Enumerable()
                    );
            }
        }
        private static void AddRabbitMq(IHealthChecksBuilder builder, string name, RabbitMQConfig config)
        {
            builder.AddRabbitMQ(
                rabbitConnectionString: config.ConnectionString,
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
        }
        private static void AddDirectory(IHealthChecksBuilder builder, string name, DirectoryConfig config)
        {
#if NETCOREAPP3_1 || NET5_0
            // A null configuration tells the check to use the path literally rather than resolving
            // it as an expression.
            AddFolderForNetCore3_1_OR_5_0(new KeyValuePair<string, DirectoryConfig>(name, config), builder, null);
#else
            builder.AddFolder(setup =>
            {
                setup.AddFolder(config.Path);
            },
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
#endif
        }
        private static void AddRedis(IHealthChecksBuilder builder, string name, RedisConfig config)
        {
            builder.AddRedis(config.ConnectionString,
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
        }
        private static void AddFtp(IHealthChecksBuilder builder, string name, FtpConfig config)
        {
            if (config.IsSecureFtp)
            {
                builder.AddSftpHealthCheck(setup =>
                {
                    var sftpConfiguration = new SftpConfigurationBuilder(config.Host, int.Parse(config.Port), userName: config.Username)
                                .AddPasswordAuthentication(config.Password)
                                .Build();
                    setup.AddHost(sftpConfiguration);
                },
                    name: name,
                    failureStatus: config.CastStatus(),
                    tags: config.Tags2Enumerable()
                    );
            }
            else
            {
                builder.AddFtpHealthCheck(setup =>
                {
                    setup.AddHost(
                        host: config.Host,
                        createFile: false,
                        credentials: new NetworkCredential(config.Username, config.Password));
                },
                    name: name,
                    failureStatus: config.CastStatus(),
                    tags: config.Tags2Enumerable()
                    );
            }

        }
        private static void AddCouchDb(IHealthChecksBuilder builder, string name, CouchDbConfig config)
        {
            builder.AddUrlGroup(
                uri: new Uri($"{config.ServerUri.TrimEnd('/')}/{config.Database}"),
                httpMethod: HttpMethod.Head,
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable(),
                timeout: default,
                configureClient: (sp, client) =>
                {
                    client.DefaultRequestHeaders.TryAddWithoutValidation("Authorization", $"Basic {Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Join(":", config.Username, config.Password)))}");
                }
            );
        }
        private static void AddSmtp(IHealthChecksBuilder builder, string name, SmtpConfig config)
        {
            builder.AddSmtpHealthCheck(opt =>
            {
                opt.Host = config.Host;
                opt.Port = config.Port ?? opt.Port;
                if (config.Username is not null && config.Password is not null)
                {
                    opt.LoginWith(config.Username, config.Password);
                }
            },
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
        }
        private static void AddSsl(IHealthChecksBuilder builder, string name, SslConfig config)
        {
            builder.AddSslHealthCheck(setup =>
            {
                setup.AddHost(host: config.Host, checkLeftDays: config.CheckLeftDays ?? 60);
            },
                name: name,
                failureStatus: config.CastStatus(),
                tags: config.Tags2Enumerable()
                );
        }

        /// <summary>
        /// Inline check that reports Healthy when the directory exists and otherwise the status
        /// from FailureStatus, with the resolved path in the data.
        /// </summary>
        private static void AddFolderForNetCore3_1_OR_5_0(KeyValuePair<string, DirectoryConfig> directory, IHealthChecksBuilder builder, IConfiguration configuration)
        {
            builder.AddCheck(directory.Key, () =>
            {
                try
                {
                    // Resolution happens on every run, so configuration changes are picked up
                    // without restart.
                    var path = configuration is null ? directory.Value.Path : directory.Value.Path.ValueByExpression(configuration);
                    if (Directory.Exists(path))
                    {
                        return new HealthCheckResult(HealthStatus.Healthy, directory.Key, null, new Dictionary<string, object>() { ["Path"] = path });
                    }

                    return new HealthCheckResult((HealthStatus)directory.Value.FailureStatus(), directory.Key, null, new Dictionary<string, object>() { ["Path"] = path });
                }
                catch (Exception ex)
                {
                    // Any exception, including one from resolving the path, is turned into a
                    // failure result; the data then holds the raw configured value, not the
                    // resolved path.
                    return new HealthCheckResult((HealthStatus)directory.Value.FailureStatus(), directory.Key, ex, new Dictionary<string, object>() { ["Value"] = directory.Value.Path });
                }
            },
            tags: directory.Value.Tags2Enumerable());
        }

        public static void UseWelsavelHealthCheck(this IApplicationBuilder app)
        {
            // Degraded still answers 200 so only Unhealthy makes the endpoint report 503 to
            // callers such as load balancers.
            app.UseHealthChecks("/health-check", new HealthCheckOptions()
            {
                ResponseWriter = WelsavelResponseWriter.ResponseWriter,
                ResultStatusCodes =
                {
                    [HealthStatus.Healthy] = StatusCodes.Status200OK,
                    [HealthStatus.Degraded] = StatusCodes.Status200OK,
                    [HealthStatus.Unhealthy] = StatusCodes.Status503ServiceUnavailable
                }
            });
        }

        /// <summary>
        /// Answers 200 with an empty body for the path and any sub-path, matched without regard to
        /// case, and never runs the health checks or later middleware.
        /// </summary>
        public static void UseIsAlive(this IApplicationBuilder app, string endpoint = default)
        {
            string addr = endpoint ?? "/is-alive";
            app.MapWhen(x => x.Request.Path.StartsWithSegments(addr, StringComparison.OrdinalIgnoreCase), b =>
            {
                // Next is never called, so the branch ends here.
                b.Use((HttpContext context, Func<Task> next) =>
                {
                    context.Response.StatusCode = StatusCodes.Status200OK;
                    return Task.CompletedTask;
                });
            });
        }


    }
}
