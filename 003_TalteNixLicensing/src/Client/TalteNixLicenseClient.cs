/*
 * Exposes the license server's operations as F# async workflows. Each method builds a closure
 * object and passes it to the default async builder's Delay. Most closures also receive the client
 * itself and any argument. Because of Delay, no work starts until the caller runs the returned
 * workflow, and each run invokes the closure again. The client's internal fields, such as the
 * port, target host, request delegate and cached token, are reachable from those closures and form
 * the state shared between calls.
 */
using System;
using System.Security.Cryptography;
using System.Threading;
using System.Timers;
using FSharp.Data;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Linq;
using Microsoft.FSharp.Reflection;

namespace TalteNix.Licensing
{
    [Serializable]
    public partial class TalteNixLicenseClient : IDisposable
    {
        public FSharpAsync<Microsoft.FSharp.Core.Unit> Authenticate()
        {
            // Calling this only builds the workflow; nothing happens until it is started or
            // awaited.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.AuthenticateWithRefresh(this));
        }

        public FSharpAsync<bool> CheckInLicense(CheckInRequest _arg1)
        {
            // Unlike the other methods, this one reuses one shared closure instance and passes
            // neither the client nor the request to it.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(AsyncSupport.ClientClosures.TrueAsyncProvider.SharedInstance);
        }

        public FSharpAsync<LicenseResponse> CheckOutLicense(CheckOutRequest checkOutRequest)
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.CheckOutLicenseRequest(this, checkOutRequest));
        }

        public FSharpAsync<string> GetLogs()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.LogsRequest(this));
        }

        public FSharpAsync<LicenseInfo> GetLicenseInfo()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.LicenseInfoRequest(this));
        }
        public FSharpAsync<LicenseMerge> GetLicenseSummary()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.LicenseSummaryRequest(this));
        }

        public FSharpAsync<string> GetQueryMessage()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.QueryMessageRequest(this));
        }

        public FSharpAsync<ServerInfo> GetServerInfo()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.ServerInfoRequest(this));
        }

        public FSharpAsync<bool> GetPulse(bool keepAlive)
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.PulseRequest(this, keepAlive));
        }

        /// <summary>
        /// An internal counterpart to Authenticate, typed to yield a Client.Token instead of unit.
        /// </summary>
        internal FSharpAsync<Client.Token> authenticate()
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.AuthenticationTokenRequest(this));
        }

        /// <summary>
        /// The caller supplies a function that maps a token to either a string or an exception. The
        /// closure gets both that function and this client.
        /// </summary>
        internal FSharpAsync<string> RequestOrThrow(FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> f)
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.TokenGatedStringRequest(this, f));
        }

        public FSharpAsync<LicenseUpdateResult> UpdateLicense(string lic)
        {
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AsyncSupport.ClientClosures.UpdateLicenseRequest(this, lic));
        }

        /// <summary>
        /// Stored as a ushort, so the port is limited to 0 through 65535.
        /// </summary>
        internal ushort port;
        /// <summary>
        /// Takes a string, request data and a token, and yields an async string.
        /// </summary>
        internal Func<string, Client.HttpRequestData, Client.Token, FSharpAsync<string>> httpRequestFunc;
        internal string clientName;
        internal object _tokenSync;
        internal Client.Token _token;
        /// <summary>
        /// An FSharpOption, so None means this client holds no refresh timer.
        /// </summary>
        internal FSharpOption<System.Timers.Timer> tokenRefreshTimer;
        internal string targetHost;
    }
}
