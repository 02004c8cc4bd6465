// Stand-in for the Mindscape.Raygun4Net crash-reporting service, which is not served: it accepts
// what is sent and keeps it in memory (SentReports), sending nothing anywhere.
using System;
using System.Collections;
using System.Collections.Generic;
using Mindscape.Raygun4Net.Messages;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        public RaygunClient(string apiKey)
        {
        }

        public string ApplicationVersion { get; set; }

        public RaygunIdentifierMessage UserInfo { get; set; }

        /// <summary>What Send received, oldest first; kept locally, never sent.</summary>
        public List<RaygunReport> SentReports { get; } = new List<RaygunReport>();

        public void Send(Exception exception, IList<string> tags, IDictionary userCustomData)
        {
            SentReports.Add(new RaygunReport(exception, tags, userCustomData, UserInfo, ApplicationVersion));
        }
    }

    public record RaygunReport(Exception Exception, IList<string> Tags, IDictionary UserCustomData, RaygunIdentifierMessage User, string ApplicationVersion);
}

namespace Mindscape.Raygun4Net.Messages
{
    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string FullName { get; set; }
        public string UUID { get; set; }
        public bool IsAnonymous { get; set; }
    }
}
