using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using GalneRio.Core.ViewModels;
using Xunit;

namespace GalneRio.Tests
{
    // The stand-in backend for the tests that sign in: the built stubs/Server started on the port of the app's
    // configuration (APIConfig.json BaseUrl), stopped when the collection is done.
    public sealed class ServerFixture : IDisposable
    {
        /// <summary>
        /// The line the server prints once it listens; Start waits for a line of standard output
        /// that begins with it.
        /// </summary>
        public const string Ready = "GalneRio stand-in server listening on ";

        Process server;

        /// <summary>
        /// Taken from the app's own BaseUrl, so the app's calls reach this server unchanged; a
        /// BaseUrl without a port gives the scheme's default, 80 or 443.
        /// </summary>
        public int Port { get; } = new Uri(LoginViewModel.apiconfig.BaseUrl).Port;

        public ServerFixture()
        {
            Start();
        }

        // Starts the server with extra options (e.g. "--min-version", "99.0"); a running one is stopped first.
        public void Start(params string[] options)
        {
            // A running server is stopped first, so the new one can bind the same port.
            Stop();
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(ServerDll());
            start.ArgumentList.Add("--port");
            start.ArgumentList.Add(Port.ToString());
            foreach (string option in options)
                start.ArgumentList.Add(option);

            server = Process.Start(start);
            // Standard error is read from the start, so the server cannot stall on a full error
            // pipe, and its text can go into the failure message.
            Task<string> errors = server.StandardError.ReadToEndAsync();
            Task<string> ready = Task.Run(() =>
            {
                for (string line; (line = server.StandardOutput.ReadLine()) != null;)
                {
                    if (line.StartsWith(Ready))
                        return line;
                }
                return null;
            });
            // Fails after 30 seconds, or when standard output ends (null) before the ready line,
            // for instance because the server exited.
            if (!ready.Wait(TimeSpan.FromSeconds(30)) || ready.Result == null)
            {
                Stop();
                throw new InvalidOperationException("the stand-in server did not start on port " + Port + " (is another one running?): " + (errors.Wait(2000) ? errors.Result : ""));
            }
            // keep draining its output so it never blocks on a full pipe
            server.StandardOutput.ReadToEndAsync();
        }

        public void Stop()
        {
            if (server == null)
                return;
            if (!server.HasExited)
            {
                server.Kill(true);
                // Waits up to 10 seconds so the port is free before the next Start.
                server.WaitForExit(10000);
            }
            server.Dispose();
            server = null;
        }

        public void Dispose()
        {
            Stop();
        }

        // stubs/Server/bin/<configuration>/net10.0/Server.dll, the configuration and framework being the tests' own
        static string ServerDll()
        {
            // The trailing separator is trimmed so Name is the last folder: for
            // .../bin/Debug/net10.0/ the framework is "net10.0" and the configuration is "Debug".
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string framework = output.Name, configuration = output.Parent.Name;
            // Walks up from the test output until a folder holds the built server.
            for (var dir = output; dir != null; dir = dir.Parent)
            {
                string dll = Path.Combine(dir.FullName, "stubs", "Server", "bin", configuration, framework, "Server.dll");
                if (File.Exists(dll))
                    return dll;
            }
            throw new FileNotFoundException("stubs/Server is not built (dotnet build GalneRio.sln)", "Server.dll");
        }
    }

    // Every test that drives the app against the stand-in server; run one at a time (the app's state is static).
    [CollectionDefinition("SignIn", DisableParallelization = true)]
    public class SignInCollection : ICollectionFixture<ServerFixture>
    {
    }
}
