// Stand-in for the folder check of AspNetCore.HealthChecks.System: every folder added must exist.
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using HealthChecks.Network;

namespace HealthChecks.System
{
    public class FolderHealthCheckOptions : ProbeOptions
    {
        private readonly List<string?> _folders = new();

        public FolderHealthCheckOptions AddFolder(string? folder)
        {
            _folders.Add(folder);
            return this;
        }

        internal override Task ProbeAsync(CancellationToken cancellationToken)
        {
            foreach (var folder in _folders)
                if (!Directory.Exists(folder))
                    throw new DirectoryNotFoundException($"Folder {folder} does not exist");
            return Task.CompletedTask;
        }
    }
}
