/*
 * Supplies a delegate that writes a health report as a UTF-8 JSON HTTP response, with the
 * signature of a health-check endpoint's response writer.
 */
using System.Threading.Tasks;
using Welsavel.Monitoring.HealthCheck.Abstractions;
using Welsavel.Monitoring.HealthCheck.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Options;

namespace Welsavel.Monitoring.HealthCheck
{
    public static class WelsavelResponseWriter
    {
        
        public static readonly System.Func<HttpContext, HealthReport, Task> ResponseWriter = 
            // obtains the JSON ResponseWriter implementation to serialise the result
            (context, report) =>
            {
                context.Response.ContentType =  "application/json; charset=utf-8";
                // Resolved from the request's service provider on each call.
                var options = context.RequestServices.GetService<IOptions<ApplicationParameters>>();
                // Only the key's presence counts, so even a bare "?formatted" turns on indented
                // JSON.
                var formatted = context.Request.Query.ContainsKey("formatted");
                return context.Response.WriteAsync(report.ToJson(options!.Value, formatted));
            };
    }
}
