using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using AndroidHost;
using ObriVex.Components;
using ObriVex.Droid;
using Xamarin.Forms;
using Xunit;

// The app's tests share its static state (App, MainActivity, DependencyService): one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObriVex.Tests
{
    /// <summary>
    /// The app started by MainActivity on the host stand-in, as the launcher does, against the
    /// server stand-in on 127.0.0.1.
    /// </summary>
    public sealed class AppDevice : IDisposable
    {
        public static readonly int Port = FreePort();
        public static readonly string Url = "http://127.0.0.1:" + Port;

        [ModuleInitializer]
        internal static void PointAppAtServer()
        {
            Environment.SetEnvironmentVariable("OBRIVEX_APP_URL", Url);
            Environment.SetEnvironmentVariable("OBRIVEX_EVENTS_URL", Url);
        }

        public AppDevice(string serverVersion = "1.117", string deepLink = null)
        {
            if (serverVersion != null) StartServer(serverVersion);
            Host = new Host();
            Host.LaunchMain(typeof(MainActivity).Assembly, deepLink);
        }

        public Host Host { get; }
        public AppServer.AppServer Server { get; private set; }

        public void StartServer(string version)
        {
            Server?.Stop();
            Server = new AppServer.AppServer(Port, version);
            Server.Start();
        }

        public void Command(string line) => Host.Command(line);

        /// <summary>
        /// Runs the app's main thread until the host has printed the line.
        /// </summary>
        public void WaitFor(string line) => Assert.True(Host.RunUntil(() => Host.Printed.Contains(line), TimeSpan.FromSeconds(10)), "not printed: " + line);

        public void WaitForServer(Func<string, bool> line) => Assert.True(Host.RunUntil(() => Server.Printed.Any(line), TimeSpan.FromSeconds(10)), "the server did not print it");

        public void Dispose()
        {
            DependencyService.Get<ILongPollingService>().Stop();
            Server?.Stop();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
