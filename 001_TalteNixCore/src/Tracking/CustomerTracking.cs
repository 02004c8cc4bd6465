using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Mindscape.Raygun4Net;
using Mindscape.Raygun4Net.Messages;
using Newtonsoft.Json;

namespace TalteNix.Core.Tracking
{
    /// <summary>
    /// Class CustomerTracking.  This serves as tracking of customers.
    /// </summary>
    public class CustomerTracking
    {
        /// <summary>
        /// Reported as a tag: Development when a debugger is attached at Initialize, otherwise
        /// Release.
        /// </summary>
        enum BuildType
        {
            Development,
            Release
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        public static CustomerTracking Instance { get; } = new CustomerTracking();

        bool initialized;

        RaygunClient client;

        BuildType build;
        string productShortName;
        string productString;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerTracking"/> class.
        /// </summary>
        private CustomerTracking()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow tracking].
        /// </summary>
        /// <value><c>true</c> if [allow tracking]; otherwise, <c>false</c>.</value>
        public bool AllowTracking { get; set; }

        private string BuildString
        {
            get
            {
                switch (build)
                {
                    case BuildType.Development:
                        return "Development";
                    default:
                        return "Release";
                }
            }
        }

        /// <summary>
        /// Initializes the specified allow tracking.
        /// </summary>
        /// <param name="allowTracking">if set to <c>true</c> [allow tracking].</param>
        /// <param name="versionString">The version string.</param>
        /// <param name="productString">The product string.</param>
        /// <param name="productShortName">Short name of the product.</param>
        /// <param name="isTrial">if set to <c>true</c> [is trial].</param>
        /// <param name="allowDetails">if set to <c>true</c> [allow details].</param>
        /// <param name="user">The user.</param>
        /// <param name="email">The email.</param>
        /// <param name="company_name">The company_name.</param>
        /// <param name="GUID">The GUID.</param>
        public void Initialize(bool allowTracking, string versionString, string productString, string productShortName, bool isTrial, bool allowDetails, string user, string email, string company_name, string GUID)
        {
            // AllowTracking and the product fields update on every call, but the client is created
            // only on the first call.
            AllowTracking = allowTracking;

            build = Debugger.IsAttached
                ? BuildType.Development
                : BuildType.Release;

            this.productString = productString;
            this.productShortName = productShortName;

            // The first call alone creates the client and hooks AppDomain events. If it ran with
            // tracking off, client stays null and later enabling AllowTracking is not enough.
            if (!initialized)
            {
                initialized = true;

                if (AllowTracking)
                {
                    client = new RaygunClient("YOUR_RAYGUN_API_KEY");
                    client.ApplicationVersion = versionString;
                    
                    var identifier = GUID;
                    // With details allowed the user name identifies the report, otherwise the GUID
                    // does, and the report is marked anonymous.
                    if (allowDetails)
                    {
                        identifier = user;
                    }
                    client.UserInfo = new RaygunIdentifierMessage(identifier);
                    if (allowDetails)
                    {
                        client.UserInfo.Email = email;
                        client.UserInfo.FirstName = user;
                        client.UserInfo.FullName = company_name;
                        client.UserInfo.UUID = GUID;
                    }
                    else
                    {
                        client.UserInfo.IsAnonymous = true;
                    }
                }

                // Hooked even when tracking is off. The handler checks AllowTracking at the time
                // the event fires.
                AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
                AppDomain.CurrentDomain.DomainUnload += (sender, args) => Shutdown();
            }
        }

        /// <summary>
        /// Handles the unhandled exception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="UnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (AllowTracking && client != null)
            {
                var exception = e.ExceptionObject as Exception;
                if (exception != null)
                {
                    var dict = new Dictionary<string, string>();
                    dict.Add("SerializedException", SerializeException(exception));

                    // Unhandled reports carry no tags, unlike TrackException.
                    client.Send(exception, null, dict);
                }
            }
        }

        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public void Shutdown()
        {
        }

        /// <summary>
        /// Tracks the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        public void TrackException(Exception ex)
        {
            // Only Initialize creates the client, so nothing is sent before it, when it ran with
            // tracking off, or while tracking is switched off.
            if (AllowTracking && client != null)
            {
                var dict = new Dictionary<string, string>();

                var seh = ex as SEHException;
                if (seh != null)
                {
                    // Keeps only the low 16 bits of the error code. Example: 0x80004005 is
                    // reported as "0x4005".
                    var nativeHResult = seh.ErrorCode & 0xffff;
                    dict.Add("NativeHRESULT", string.Format("0x{0:X}", nativeHResult));
                }

                dict.Add("SerializedException", SerializeException(ex));
                client.Send(ex, new[] { productShortName, BuildString }, dict);
            }
        }

        /// <summary>
        /// Tracks the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="operationCategory">The operation category.</param>
        /// <param name="operationName">Name of the operation.</param>
        public void TrackException(Exception ex, string operationCategory, string operationName)
        {
            if (AllowTracking && client != null)
            {
                var dict = new Dictionary<string, string>();
                dict.Add("Category", operationCategory);
                dict.Add("Name", operationName);

                var seh = ex as SEHException;
                if (seh != null)
                {
                    var nativeHResult = seh.ErrorCode & 0xffff;
                    dict.Add("NativeHRESULT", string.Format("0x{0:X}", nativeHResult));
                }

                dict.Add("SerializedException", SerializeException(ex));
                client.Send(ex, new[] { productShortName, BuildString }, dict);
            }
        }

        /// <summary>
        /// Serializes the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns>System.String.</returns>
        private string SerializeException(Exception ex)
        {
            try
            {
                // Serialization can fail on exceptions holding non-serializable state, so a fixed
                // placeholder is sent instead of letting the report itself throw.
                return JsonConvert.SerializeObject(ex);
            }
            catch (Exception)
            {
                return "No serialization available.";
            }
        }
    }
}
