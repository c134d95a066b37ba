using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Configuration;

namespace Welsavel.Monitoring.HealthCheck.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Replaces each "${Section:Key}" in the value by that configuration value; the rest of the
        /// text stays as written.
        /// </summary>
        [return: NotNullIfNotNull(nameof(value))]
        public static string? ValueByExpression(this string? value, IConfiguration configuration)
        {
            return value is null ? null : Regex.Replace(value, @"\$\{([^}]+)\}", match => configuration[match.Groups[1].Value] ?? "");
        }
    }
}
