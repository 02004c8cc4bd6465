using System;
using Microsoft.FSharp.Core;

namespace TalteNix.Licensing
{
    // The records the client sends to and reads from the licence server. No file in the tree reads
    // or sets a field of these, and none is named anywhere, so they hold none: a request goes out
    // as {} and a reply is only checked to be a JSON object.

    /// <summary>The licence server's description of itself (GetServerInfo).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ServerInfo
    {
    }

    /// <summary>The server's answer to a licence check-out (CheckOutLicense).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class LicenseResponse
    {
    }

    /// <summary>What a client asks for when it checks a licence out (CheckOutLicense).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CheckOutRequest
    {
    }

    /// <summary>What a client hands back when it checks a licence in (CheckInLicense).</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class CheckInRequest
    {
    }

    /// <summary>The licence server's own refusal, carried by an Error reply (GetLicenseInfo).</summary>
    [Serializable]
    public class TalteNixLicensingException : Exception
    {
        public TalteNixLicensingException(string message) : base(message)
        {
        }
    }
}
