using System;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using TalteNix.Licensing.AsyncSupport;

namespace TalteNix.Licensing
{
    public partial class TalteNixLicenseClient
    {
        /// <summary>
        /// A client of the licence server at https://targetHost:port/v2, signing in as clientName.
        /// Nothing is sent until Authenticate runs. httpRequestFunc replaces the HTTPS call
        /// (url, request data, token) → reply body; by default it is Client.httpRequestString.
        /// </summary>
        public TalteNixLicenseClient(string targetHost, ushort port, string clientName, Func<string, Client.HttpRequestData, Client.Token, FSharpAsync<string>> httpRequestFunc = null)
        {
            this.targetHost = targetHost;
            this.port = port;
            this.clientName = clientName;
            this.httpRequestFunc = httpRequestFunc ?? ClientClosures.HttpRequestStringInvoker.SharedInstance.Invoke;
            _tokenSync = new object();
            _token = Client.Token.Unrequested;
            tokenRefreshTimer = null;
        }

        internal Client.Token Token
        {
            get
            {
                lock (_tokenSync)
                {
                    return _token;
                }
            }
            set
            {
                lock (_tokenSync)
                {
                    _token = value;
                }
            }
        }

        /// <summary>
        /// The request as a function of the token: host lookup first, then the HTTPS call through
        /// httpRequestFunc, every failure as an Error.
        /// </summary>
        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> makeHttpRequest(Client.RequestType requestType)
        {
            return new ClientClosures.TokenRequestStep(this, requestType, new ClientClosures.HttpRequestFuncInvoker(this));
        }

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> getQueryMessage() => makeHttpRequest(Client.RequestType.QueryMessage);

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> getServerInfo() => makeHttpRequest(Client.RequestType.ServerInfo);

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> getLicenseInfo() => makeHttpRequest(Client.RequestType.LicenseInfo);

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> getLicenseSummary() => makeHttpRequest(Client.RequestType.LicenseSummary);

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> checkOutLicense(CheckOutRequest checkOutRequest) => makeHttpRequest(Client.RequestType.NewCheckOut(checkOutRequest));

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> updateLicense(string lic) => makeHttpRequest(Client.RequestType.NewUpdateLicense(lic));

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> getLogs() => makeHttpRequest(Client.RequestType.Logs);

        internal FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> getPulse(bool keepAlive) => makeHttpRequest(Client.RequestType.NewPulse(keepAlive));

        /// <summary>Stops the token renewal timer, if authentication started one.</summary>
        public void Dispose()
        {
            if (tokenRefreshTimer != null)
            {
                tokenRefreshTimer.Value.Stop();
                tokenRefreshTimer.Value.Dispose();
            }
        }
    }
}
