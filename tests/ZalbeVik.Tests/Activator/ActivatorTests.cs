/*
 * Runs the activator console's Main in-process and checks the text it writes to Console.Out. The
 * licence-server variable points at a free loopback port picked per test; some tests start a
 * LicenceServer there and one leaves the port unanswered. Console.SetOut is process-wide, so the
 * "Console" collection keeps these tests from running in parallel with others in it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using PowerUser.Model.Server;
using Xunit;

namespace ZalbeVik.Tests.Activator
{
    [Collection("Console")]
    public class ActivatorTests : IDisposable
    {
        private const string Key = "ABCDE-12345-FGHIJ";
        private readonly int _port = FreePort();

        public ActivatorTests()
        {
            // Set before any test body runs, so Main reads this address; Dispose clears it again.
            Environment.SetEnvironmentVariable(ServerManager.LicenceServerVariable, $"http://127.0.0.1:{_port}/");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(ServerManager.LicenceServerVariable, null);
        }

        [Fact]
        public void ActivationIsRefusedByTheServer()
        {
            // Disposing the server frees the port when the test ends.
            using (new LicenceServer.LicenceServer(_port))
            {
                var output = Run("activate-license", "alice", Key);

                Assert.Contains("User name: alice", output);
                Assert.Contains("License key: " + Key, output);
                Assert.Contains("Activating with license key...", output);
                Assert.Contains("License refused", output);
                Assert.Contains("The license server refused this license key.", output);
                Assert.DoesNotContain("SUCCESS", output);
                Assert.DoesNotContain("FAILURE", output);
            }
        }

        [Fact]
        public void DeactivationReportsDeactivated()
        {
            using (new LicenceServer.LicenceServer(_port))
            {
                Assert.Contains("License status: deactivated.", Run("deactivate-license", "alice", Key));
            }
        }

        [Fact]
        public void ArgumentsAreChecked()
        {
            // With no command word first, the second argument is checked as a key and refused for
            // its format.
            Assert.Contains("The format of the license key is not valid: 'not a key'.", Run("alice", "not a key"));
            Assert.Contains("Expecting at least two arguments. Received 1.", Run("alice"));
            Assert.Contains("Expecting at least three arguments. Received 2.", Run("activate-license", "alice"));
        }

        [Fact]
        public void ActivationFailsWhenTheServerCannotBeReached()
        {
            // No server listens on the port, so activation fails with the general error.
            Assert.Contains("FAILURE: An error occurred while activating the license.", Run("alice", Key));
        }

        private static string Run(params string[] args)
        {
            // Output is captured in a StringWriter; the finally block restores the console even
            // when Main throws.
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                PowerUserActivator.Program.Main(args);
            }
            finally
            {
                Console.SetOut(original);
            }

            return writer.ToString();
        }

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // test server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
