using System;
using System.Reflection;
using Mindscape.Raygun4Net;
using TalteNix.Core.Tracking;
using Xunit;

namespace Security.Tests.Core
{
    public class CustomerTrackingTests
    {
        private class NativeFault : System.Runtime.InteropServices.SEHException
        {
            /// <summary>
            /// The report keeps only the low 16 bits: 0x80004005 appears as "0x4005".
            /// </summary>
            public NativeFault() { HResult = unchecked((int)0x80004005); }
        }

        [Fact]
        public void TrackedExceptionsReachTheReportingClientWithTags()
        {
            var tracking = CustomerTracking.Instance;
            tracking.Initialize(true, "1.2.3", "Security", "SEC", false, false, "user", "user@example.org", "Company", "guid-1");
            tracking.TrackException(new InvalidOperationException("broken"), "Files", "Open");
            tracking.TrackException(new NativeFault());

            // The client is private and read by reflection, so renaming the field breaks this
            // test.
            var client = (RaygunClient)typeof(CustomerTracking).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tracking);
            Assert.Equal("1.2.3", client.ApplicationVersion);
            // Reported as anonymous although a name and email were given. The identifier is the
            // last argument.
            Assert.True(client.UserInfo.IsAnonymous);
            Assert.Equal("guid-1", client.UserInfo.Identifier);
            var first = client.SentReports[0];
            // The tags are the short code passed to Initialize followed by "Release".
            Assert.Equal(new[] { "SEC", "Release" }, first.Tags);
            Assert.Equal("Open", first.UserCustomData["Name"]);
            Assert.Contains("broken", (string)first.UserCustomData["SerializedException"]);
            Assert.Equal("0x4005", client.SentReports[1].UserCustomData["NativeHRESULT"]);

            // Started with tracking off, no client exists: turning tracking on later reports nothing
            // and does not throw.
            var startedOff = (CustomerTracking)Activator.CreateInstance(typeof(CustomerTracking), true);
            startedOff.Initialize(false, "1.2.3", "Security", "SEC", false, false, "user", "user@example.org", "Company", "guid-1");
            startedOff.AllowTracking = true;
            startedOff.TrackException(new InvalidOperationException("broken"));
            startedOff.TrackException(new InvalidOperationException("broken"), "Files", "Open");
        }
    }
}
