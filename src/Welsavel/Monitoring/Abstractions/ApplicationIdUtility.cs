using System;
using System.Security.Cryptography;
using System.Text;

namespace Welsavel.Monitoring.Abstractions
{
    public static class ApplicationIdUtility
    {
        /// <summary>
        /// A name-based id: the GUID made of the MD5 hash of the domain name, so the same name
        /// always gives the same id.
        /// </summary>
        public static string Build(string domainName)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(domainName))).ToString();
        }
    }
}
