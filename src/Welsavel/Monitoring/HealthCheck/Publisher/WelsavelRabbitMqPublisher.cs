/*
 * Sends health reports to RabbitMQ as persistent JSON messages. Each PublishAsync call opens its
 * own connection and channel from the configured options. It then declares the durable
 * "monitoring" direct exchange and the "healthcheck" queue, binds them with a routing key and
 * publishes the serialized report; the channel and connection are disposed when the call ends.
 * Exceptions are logged rather than rethrown, and both paths return an already completed task.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welsavel.Monitoring.Abstractions;
using Welsavel.Monitoring.HealthCheck.Abstractions;
using Welsavel.Monitoring.HealthCheck.Extensions;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using RabbitMQ.Client;

namespace Welsavel.Monitoring.HealthCheck.Publisher
{
    class WelsavelRabbitMqPublisher :  IHealthCheckPublisher
    {
        private readonly RabbitMqOptions _publisherOptions;
        private readonly ApplicationParameters _applicationParameters;
        /// <summary>
        /// Stays null when no logger factory is supplied; failures then go unrecorded.
        /// </summary>
        private readonly ILogger? _logger;

        public WelsavelRabbitMqPublisher(IOptions<RabbitMqOptions> options,IOptions<ApplicationParameters> applicationParameters,ILoggerFactory? loggerFactory)
        {
            _publisherOptions = options.Value;
            _applicationParameters = applicationParameters.Value;
            _logger = loggerFactory?.CreateLogger(typeof(WelsavelRabbitMqPublisher));
        }
        public Task PublishAsync(HealthReport report, CancellationToken cancellationToken)
        {
            try
            {
                // Port falls back to the protocol's default port and VirtualHost to "/" when the
                // options leave them null.
                var connectionFactory = new ConnectionFactory
                {
                    HostName = _publisherOptions.HostName,
                    Port = _publisherOptions.Port ?? Protocols.DefaultProtocol.DefaultPort,
                    UserName = _publisherOptions.UserName,
                    Password = _publisherOptions.Password,
                    VirtualHost = _publisherOptions.VirtualHost??"/"
                };
                
                // The using declarations dispose the channel and connection when the try block
                // exits, whether or not an exception is thrown.
                using var connection = connectionFactory.CreateConnection();
                using var channel = connection.CreateModel();
                
                // Declarations with matching arguments are idempotent, so repeating them on every
                // publish makes sure the exchange, queue and binding exist. The binding's routing
                // key must match the one in BasicPublish, or the message will not reach the queue.
                channel.ExchangeDeclare(exchange: "monitoring", type: ExchangeType.Direct, durable: true, autoDelete: false, arguments: null);
                channel.QueueDeclare(queue: "healthcheck", durable: true, exclusive: false, autoDelete: false, arguments: null);
                channel.QueueBind(queue: "healthcheck", exchange: "monitoring", routingKey: "monitoring_healthcheck", arguments: null);
                channel.BasicQos(0, 1, false); 
                    
                // Serialized without indentation; the application parameters supply ApplicationId
                // and Description.
                var message = report.ToJson(_applicationParameters);
                
                var body = Encoding.UTF8.GetBytes(message);
                    
                var properties = channel.CreateBasicProperties();
                // Persistent delivery, together with the durable queue, lets the message survive a
                // broker restart.
                properties.Persistent = true;
                    
                channel.BasicPublish("monitoring", "monitoring_healthcheck", properties, body);
                    return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                // The report and the options are logged as structured objects, and the exception
                // is swallowed so that a failed publish does not fault the caller.
                _logger?.LogError(ex,"WelsavelPublisher send health-check data error. data:{@data} opt: {@options}",report, _applicationParameters);
                return Task.CompletedTask;
            }
        }
    }
}
