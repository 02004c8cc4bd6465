using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using TalteNix.Licensing;
using TalteNix.Licensing.AsyncSupport;
using Xunit;

namespace Security.Tests.LicensingClient
{
    // The licence server here is a port on this machine where nothing listens: every connection is
    // refused at once. Where a test needs to see what the client sends, it passes the client a request
    // function that refuses (throws) or replies with a refusal; none replies with a usable token or a licence.
    public class LicenseClientTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; once the listener stops, nothing answers there
        /// and connections are refused.
        /// </summary>
        private static ushort ClosedPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            ushort port = (ushort) ((IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The two nulls select the default timeout and cancellation token.
        /// </summary>
        private static T Run<T>(FSharpAsync<T> computation) => FSharpAsync.RunSynchronously(computation, null, null);

        /// <summary>
        /// Records each URL and answers with the fixed reply, without touching the network.
        /// </summary>
        private static Func<string, Client.HttpRequestData, Client.Token, FSharpAsync<string>> Replying(string reply, List<string> urls)
        {
            return (url, data, token) => { urls.Add(url); return ExtraTopLevelOperators.DefaultAsyncBuilder.Return(reply); };
        }

        [Fact]
        public void AuthenticateIsRefusedByTheServerAndTheRenewalTimerIsNotArmed()
        {
            using var client = new TalteNixLicenseClient("localhost", ClosedPort(), "tests");
            var refused = Assert.Throws<ApplicationException>(() => Run(client.Authenticate()));
            // The reason shown is the inner failure (the refused connection), not the generic wrapper.
            var invalid = Assert.IsType<Client.Token.Invalid>(client.Token);
            Assert.IsType<HttpRequestException>(invalid.Item.InnerException);
            Assert.Equal("Unable to authenticate with licensing service: " + invalid.Item.InnerException.Message, refused.Message);
            // A failed authentication never arms the renewal timer.
            Assert.Null(client.tokenRefreshTimer);

            // A renewal tick signs in again on its own; the refusal is stored as the token, nothing is thrown.
            client.Token = Client.Token.Unrequested;
            // The tick runs asynchronously, so the test waits up to five seconds for the token to
            // turn Invalid.
            new ClientClosures.RefreshTimerTick(client).Invoke(null);
            Assert.True(SpinWait.SpinUntil(() => client.Token.IsInvalid, 5000));
        }

        [Fact]
        public void EveryJobAfterARefusedAuthenticationIsRefusedAndCheckInAnswersTrue()
        {
            using var client = new TalteNixLicenseClient("127.0.0.1", ClosedPort(), "tests");
            Assert.Throws<ApplicationException>(() => Run(client.Authenticate()));
            var jobs = new Dictionary<string, Action>
            {
                ["check out"] = () => Run(client.CheckOutLicense(new CheckOutRequest())),
                ["licence info"] = () => Run(client.GetLicenseInfo()),
                ["licence summary"] = () => Run(client.GetLicenseSummary()),
                ["server info"] = () => Run(client.GetServerInfo()),
                ["logs"] = () => Run(client.GetLogs()),
                ["query message"] = () => Run(client.GetQueryMessage()),
                ["pulse"] = () => Run(client.GetPulse(true)),
                ["update"] = () => Run(client.UpdateLicense("update")),
            };
            foreach (var job in jobs)
            {
                var refused = Assert.Throws<ApplicationException>(job.Value);
                // The job's name is the assertion message, so a failure names the job.
                Assert.True(refused.Message == "Request failed due to invalid token", job.Key);
                // The stored refusal is wrapped twice before it reaches the caller.
                Assert.IsType<HttpRequestException>(refused.InnerException.InnerException);
            }
            // Check-in asks nothing of the server, as written.
            Assert.True(Run(client.CheckInLicense(new CheckInRequest())));
        }

        [Fact]
        public void TheTokenGateRefusesUnrequestedAndInvalidTokensBeforeAnyRequest()
        {
            ushort port = ClosedPort();
            var urls = new List<string>();
            using var client = new TalteNixLicenseClient("127.0.0.1", port, "tests", (url, data, token) =>
            {
                urls.Add(url);
                throw new InvalidOperationException("licence server refused");
            });

            // Before Authenticate the token is Unrequested, and the gate refuses without calling
            // the request function.
            var early = Assert.Throws<ApplicationException>(() => Run(client.GetServerInfo()));
            Assert.Equal("Requested information without fetching authentication first", early.Message);
            Assert.Empty(urls);

            var refused = Assert.Throws<ApplicationException>(() => Run(client.Authenticate()));
            Assert.Equal("Unable to authenticate with licensing service: licence server refused", refused.Message);
            // Authentication makes exactly one HTTPS request, under /v2/ on the given host and
            // port.
            Assert.StartsWith($"https://127.0.0.1:{port}/v2/", Assert.Single(urls));

            var afterRefusal = Assert.Throws<ApplicationException>(() => Run(client.GetLogs()));
            Assert.Equal("licence server refused", afterRefusal.InnerException.InnerException.Message);
            // After the refusal the token is Invalid: the stored refusal is rethrown as the inner
            // cause and no new request is made.
            Assert.Single(urls);
        }

        [Fact]
        public void AnUnknownHostOrAReplyWithoutATokenRefusesAuthentication()
        {
            var urls = new List<string>();
            using (var client = new TalteNixLicenseClient("no such host", ClosedPort(), "tests", Replying("{}", urls)))
            {
                var refused = Assert.Throws<ApplicationException>(() => Run(client.Authenticate()));
                // An unresolvable host is refused before the request function is called.
                Assert.StartsWith("Unable to authenticate with licensing service: Hostname 'no such host' not found.", refused.Message);
                Assert.Empty(urls);
            }

            // A blank token and a reply holding only an error both count as no token.
            foreach (string reply in new[] { "{\"token\":\"  \"}", "{\"error\":\"refused\"}" })
            {
                using var client = new TalteNixLicenseClient("127.0.0.1", ClosedPort(), "tests", Replying(reply, urls));
                var refused = Assert.Throws<ApplicationException>(() => Run(client.Authenticate()));
                Assert.Equal("Unable to authenticate with licensing service: No token provided", refused.Message);
                Assert.Null(client.tokenRefreshTimer);
            }

            // A blank reply is no JSON: the parse throws and the client keeps no token, so the gate still refuses.
            using (var client = new TalteNixLicenseClient("127.0.0.1", ClosedPort(), "tests", Replying("", urls)))
            {
                Assert.ThrowsAny<Exception>(() => Run(client.Authenticate()));
                Assert.True(client.Token.IsUnrequested);
                Assert.Throws<ApplicationException>(() => Run(client.GetQueryMessage()));
            }
        }

        [Fact]
        public void RepliesAreReadAsRefusalsAndAPulseNeedsContent()
        {
            // A reply with an Error field throws TalteNixLicensingException carrying that text.
            var licenseRefused = Assert.Throws<TalteNixLicensingException>(() => Run(ClientClosures.LicenseInfoDeserializer.SharedInstance.Invoke("{\"Error\":\"No seats left\"}")));
            Assert.Equal("No seats left", licenseRefused.Message);

            var update = Run(ClientClosures.LicenseUpdateResultDeserializer.SharedInstance.Invoke("{\"result\":{\"Refused\":\"already applied\"}}"));
            Assert.Equal(LicenseUpdateResult.NewRefused("already applied"), update);

            // A reply that is not JSON throws.
            Assert.ThrowsAny<Exception>(() => Run(ClientClosures.ServerInfoDeserializer.SharedInstance.Invoke("refused")));

            // A pulse counts only when the reply has non-whitespace content.
            Assert.False(Run(ClientClosures.NonBlankChecker.SharedInstance.Invoke("")));
            Assert.False(Run(ClientClosures.NonBlankChecker.SharedInstance.Invoke(" \n")));
            Assert.True(Run(ClientClosures.NonBlankChecker.SharedInstance.Invoke("alive")));
        }
    }
}
