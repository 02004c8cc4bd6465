/*
 * Builds the async steps of a licensing client as hand-made F# async objects: each step is an
 * FSharpFunc whose Invoke returns an FSharpAsync, and most steps pair a computation with a
 * follow-up function inside a "Bind" class that calls AsyncPrimitives.Bind only when the async
 * actually runs. Requests flow from a token check through DNS resolution of the client's
 * targetHost, an HTTPS call against "/v2", and finally JSON deserialization into a typed result.
 * Shared state lives on the client object reached through @this: authentication writes Token, and
 * every gated request reads it at run time. The first successful authentication through
 * TokenRefreshHandler also creates tokenRefreshTimer, which re-authenticates every 18 minutes.
 * Failures travel as FSharpResult errors until UnwrapResultString, a deserializer or the refresh
 * handler turns them into thrown exceptions.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.FSharp.Control;
using FSharp.Data;
using FSharp.Data.Runtime;
using FSharp.Data.Runtime.BaseTypes;
using FSharp.Json;
using System.Timers;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Linq;
using System.Runtime.CompilerServices;
using System.Linq;
using static TalteNix.Licensing.Client;
using TalteNix.Licensing;

namespace TalteNix.Licensing.AsyncSupport
{
    /// <summary>
    /// Holds only nested types and one helper; nothing here keeps per-call state except the fields
    /// captured by each instance, so a new instance is created for every request except the
    /// stateless SharedInstance singletons.
    /// </summary>
    internal static class ClientClosures
    {
        /// <summary>
        /// Encoded once when the class is first initialized; readonly stops reassignment of the
        /// field but the array contents themselves stay writable by any code in the assembly.
        /// </summary>
        internal static readonly byte[] PublicKeyData = System.Text.Encoding.ASCII.GetBytes("PUBLIC_KEY_PLACEHOLDER");

        /// <summary>
        /// Produces an already-completed async holding an Error whose message names the client's
        /// targetHost; the caught exception passed in as error is not attached to the new
        /// ApplicationException, so its details do not reach the caller. HostLookupFallback routes
        /// every exception from the DNS-and-request chain here.
        /// </summary>
        internal static FSharpAsync<FSharpResult<string, Exception>> HostLookupFailure(TalteNixLicenseClient @this, Exception error)
        {
            string message = string.Format("Hostname '{0}' not found. Please ensure the hostname is accessible and the string is properly formatted (no whitespaces)", @this.targetHost);
            FSharpResult<string, Exception> result = FSharpResult<string, Exception>.NewError(new ApplicationException(message));
            return AsyncPrimitives.MakeAsync(new ResultReturner(result));
        }

        /// <summary>
        /// Completes its activation immediately with the stored Error result; used by
        /// TokenGatedRequest so an invalid token yields a failed result without any network call.
        /// </summary>
        internal sealed class InvalidTokenFailure : FSharpFunc<AsyncActivation<FSharpResult<string, Exception>>, AsyncReturn>
        {
            public FSharpResult<string, Exception> value;

            internal InvalidTokenFailure(FSharpResult<string, Exception> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, Exception>> ctxt)
            {
                return AsyncActivation<FSharpResult<string, Exception>>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Same immediate completion as InvalidTokenFailure, kept separate for the case where no
        /// authentication was ever attempted.
        /// </summary>
        internal sealed class UnrequestedTokenFailure : FSharpFunc<AsyncActivation<FSharpResult<string, Exception>>, AsyncReturn>
        {
            public FSharpResult<string, Exception> value;

            internal UnrequestedTokenFailure(FSharpResult<string, Exception> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, Exception>> ctxt)
            {
                return AsyncActivation<FSharpResult<string, Exception>>.Success(ctxt, value);
            }
        }

        internal sealed partial class TokenGatedRequest : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, Exception>>>
        {
            /// <summary>
            /// The client whose Token is consulted; it is read on each Invoke rather than copied at
            /// construction, so a refresh between building and running a request is seen.
            /// </summary>
            public TalteNixLicenseClient @this;
            /// <summary>
            /// Continuation that performs the real request once a valid token is known; it is only
            /// reached on the Valid branch.
            /// </summary>
            public FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> OnToken;
            internal TokenGatedRequest(TalteNixLicenseClient @this, FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> onToken) { this.@this = @this; OnToken = onToken; }

            /// <summary>
            /// Checks the token in a fixed order: Invalid first, wrapping its stored exception as
            /// InnerException; then Unrequested; anything else is taken as Valid. Both failure
            /// branches return a completed Error async instead of throwing, so the caller decides
            /// whether to throw.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, Exception>> Invoke(Unit unitVar)
            {
                Client.Token token = @this.Token;
                if (token.IsInvalid)
                {
                    Exception inner = ((Client.Token.Invalid)token).Item;
                    FSharpResult<string, Exception> failure = FSharpResult<string, Exception>.NewError(new ApplicationException("Request failed due to invalid token", inner));
                    return AsyncPrimitives.MakeAsync(new InvalidTokenFailure(failure));
                }
                if (token.IsUnrequested)
                {
                    FSharpResult<string, Exception> failure = FSharpResult<string, Exception>.NewError(new ApplicationException("Requested information without fetching authentication first"));
                    return AsyncPrimitives.MakeAsync(new UnrequestedTokenFailure(failure));
                }
                // The cast relies on Valid being the only remaining case after the two checks; the
                // string is rewrapped in a fresh Valid token before being passed on.
                string value = ((Client.Token.Valid)token).Item;
                return OnToken.Invoke(Client.Token.NewValid(value));
            }
        }

        internal sealed class StringValueReturner : FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            public string value;

            internal StringValueReturner(string value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return AsyncActivation<string>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Converts a Result-carrying async into a plain string async: Ok yields the string, Error
        /// throws. Because Invoke runs inside AsyncPrimitives.Bind while the async executes, the
        /// throw surfaces as an async exception to whoever awaits the request.
        /// </summary>
        internal sealed class UnwrapResultString : FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<string>>
        {
            internal UnwrapResultString()
            {
            }

            public override FSharpAsync<string> Invoke(FSharpResult<string, Exception> result)
            {
                if (result.IsError)
                {
                    // Throwing the stored exception object directly resets its stack trace to this
                    // point, so the trace shows where the result was unwrapped rather than where
                    // the error was first created.
                    throw result.ErrorValue;
                }
                return AsyncPrimitives.MakeAsync(new StringValueReturner(result.ResultValue));
            }

            /// <summary>
            /// The binder holds no state, so one instance is shared by every
            /// TokenGatedStringRequest.
            /// </summary>
            internal static readonly UnwrapResultString SharedInstance = new UnwrapResultString();
        }

        /// <summary>
        /// Captures a computation and its binder; nothing runs until the async is started and
        /// Invoke receives the activation context, at which point both are chained by
        /// AsyncPrimitives.Bind.
        /// </summary>
        internal sealed class ResultStringBind : FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<string, Exception>> computation;
            public FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<string>> binder;

            internal ResultStringBind(FSharpAsync<FSharpResult<string, Exception>> computation, FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<string>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class TokenGatedStringRequest : FSharpFunc<Unit, FSharpAsync<string>>
        {
            public TalteNixLicenseClient @this;
            public FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> OnToken;
            internal TokenGatedStringRequest(TalteNixLicenseClient @this, FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> onToken) { this.@this = @this; OnToken = onToken; }

            /// <summary>
            /// Wraps TokenGatedRequest in Delay so the token is read when the returned async
            /// starts, not when it is built; the delayed result is then unwrapped, giving either
            /// the response string or an exception carrying the token or request failure.
            /// </summary>
            public override FSharpAsync<string> Invoke(Unit unitVar)
            {
                FSharpAsync<FSharpResult<string, Exception>> request = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new TokenGatedRequest(@this, OnToken));
                FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<string>> unwrap = UnwrapResultString.SharedInstance;
                return AsyncPrimitives.MakeAsync(new ResultStringBind(request, unwrap));
            }
        }

        /// <summary>
        /// Subscribe half of the event adapter handed to CreateEvent; it attaches the delegate
        /// directly to the timer's Elapsed event.
        /// </summary>
        internal sealed class TimerHandlerSubscriber : FSharpFunc<ElapsedEventHandler, Unit>
        {
            public Timer Source;

            internal TimerHandlerSubscriber(Timer source)
            {
                Source = source;
            }

            public override Unit Invoke(ElapsedEventHandler eventDelegate)
            {
                Source.Elapsed += eventDelegate;
                // F# represents the unit value as null, so null is the normal return here.
                return null;
            }
        }

        /// <summary>
        /// Counterpart to TimerHandlerSubscriber; removal works only if the same delegate instance
        /// that was added is passed back.
        /// </summary>
        internal sealed class TimerHandlerUnsubscriber : FSharpFunc<ElapsedEventHandler, Unit>
        {
            public Timer Source;

            internal TimerHandlerUnsubscriber(Timer source)
            {
                Source = source;
            }

            public override Unit Invoke(ElapsedEventHandler eventDelegate)
            {
                Source.Elapsed -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Adapts a curried F# callback (sender, then args) to the two-parameter signature
        /// ElapsedEventHandler needs.
        /// </summary>
        internal sealed class ElapsedEventForwarder
        {
            public FSharpFunc<object, FSharpFunc<ElapsedEventArgs, Unit>> callback;

            public ElapsedEventForwarder(FSharpFunc<object, FSharpFunc<ElapsedEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, ElapsedEventArgs args)
            {
                // InvokeFast applies both arguments in one call when the callback supports it,
                // instead of building the intermediate one-argument function.
                FSharpFunc<object, ElapsedEventArgs>.InvokeFast<Unit>(callback, sender, args);
            }
        }

        /// <summary>
        /// Converts an F# callback into a .NET delegate for CreateEvent; each call creates a new
        /// forwarder and delegate around the callback it receives.
        /// </summary>
        internal sealed class ElapsedHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<ElapsedEventArgs, Unit>>, ElapsedEventHandler>
        {
            internal ElapsedHandlerFactory()
            {
            }

            public override ElapsedEventHandler Invoke(FSharpFunc<object, FSharpFunc<ElapsedEventArgs, Unit>> callback)
            {
                return new ElapsedEventHandler(new ElapsedEventForwarder(callback).Invoke);
            }

            internal static readonly ElapsedHandlerFactory SharedInstance = new ElapsedHandlerFactory();
        }

        /// <summary>
        /// Completes an activation with unit; stateless, so a single shared instance serves every
        /// caller.
        /// </summary>
        internal sealed class UnitSuccessReturner : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            internal UnitSuccessReturner()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncActivation<Unit>.Success(ctxt, null);
            }

            internal static readonly UnitSuccessReturner SharedInstance = new UnitSuccessReturner();
        }

        internal sealed partial class TokenAssignmentStep : FSharpFunc<Client.Token, FSharpAsync<Unit>>
        {
            public TalteNixLicenseClient @this;
            internal TokenAssignmentStep(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Stores whatever token authentication produced, including Invalid or Unrequested,
            /// without checking it; a failed refresh therefore replaces a working token and later
            /// gated requests fail until a later refresh succeeds.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Client.Token token)
            {
                @this.Token = token;
                return AsyncPrimitives.MakeAsync(UnitSuccessReturner.SharedInstance);
            }
        }

        /// <summary>
        /// Chains the authentication async to TokenAssignmentStep so the token is stored only after
        /// authenticate() completes.
        /// </summary>
        internal sealed class AuthenticateTokenBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Client.Token> computation;
            public FSharpFunc<Client.Token, FSharpAsync<Unit>> binder;

            internal AuthenticateTokenBind(FSharpAsync<Client.Token> computation, FSharpFunc<Client.Token, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class AuthenticateStep : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TalteNixLicenseClient @this;
            internal AuthenticateStep(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Calls authenticate() each time this step runs; it is reached through Delay from
            /// RefreshTimerTick, so every tick starts a new authentication.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Client.Token> authentication = @this.authenticate();
                FSharpFunc<Client.Token, FSharpAsync<Unit>> assign = new TokenAssignmentStep(@this);
                return AsyncPrimitives.MakeAsync(new AuthenticateTokenBind(authentication, assign));
            }
        }

        internal sealed partial class RefreshTimerTick : FSharpFunc<ElapsedEventArgs, Unit>
        {
            public TalteNixLicenseClient @this;
            internal RefreshTimerTick(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Runs on each Elapsed event; AutoReset is set to true where the timer is created, so
            /// this repeats every interval for as long as the timer exists.
            /// </summary>
            public override Unit Invoke(ElapsedEventArgs args)
            {
                // Delay defers the authenticate() call until the async starts, which happens on
                // the next line.
                FSharpAsync<Unit> refresh = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new AuthenticateStep(@this));
                // StartImmediate runs the refresh synchronously on the timer's calling thread up
                // to its first asynchronous wait, then returns; the null second argument is the
                // absent optional cancellation token, so the default token applies.
                FSharpAsync.StartImmediate(refresh, null);
                return null;
            }
        }

        internal sealed partial class TokenRefreshHandler : FSharpFunc<Client.Token, FSharpAsync<Unit>>
        {
            public TalteNixLicenseClient @this;
            internal TokenRefreshHandler(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Used by the authentication path that must succeed: the token is stored first, so
            /// even on failure the client keeps the Invalid or Unrequested value before the
            /// exception is thrown.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Client.Token newToken)
            {
                @this.Token = newToken;
                if (newToken.IsInvalid)
                {
                    Exception error = ((Client.Token.Invalid)newToken).Item;
                    // Prefers the inner exception's message because the outer exception is often
                    // only a wrapper; for an outer exception with no InnerException its own
                    // message is used.
                    string reason;
                    if (error.InnerException == null)
                    {
                        reason = error.Message;
                    }
                    else
                    {
                        reason = error.InnerException.Message;
                    }
                    // Thrown from inside the bound step, so it fails the whole async returned by
                    // AuthenticateWithRefresh.
                    throw new ApplicationException(string.Concat("Unable to authenticate with licensing service: ", reason));
                }
                if (newToken.IsUnrequested)
                {
                    throw new ApplicationException("Unable to request token");
                }
                // F# option None is stored as null, so this block runs only while no timer exists;
                // later successful authentications reuse the running timer instead of adding
                // another.
                if (@this.tokenRefreshTimer == null)
                {
                    // 1000 × 60 × 18 = 1,080,000 milliseconds, so the token is renewed every 18
                    // minutes.
                    Timer timer = new Timer(1000d * 60d * 18d);
                    timer.AutoReset = true;
                    // CreateEvent builds an IObservable over Elapsed from the add and remove
                    // functions and the delegate factory, so an F# function can be attached as an
                    // observer.
                    IObservable<ElapsedEventArgs> elapsed = Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<ElapsedEventHandler, ElapsedEventArgs>(new TimerHandlerSubscriber(timer), new TimerHandlerUnsubscriber(timer), ElapsedHandlerFactory.SharedInstance);
                    // Subscribes before Start so no tick can fire without a handler attached.
                    CommonExtensions.AddToObservable(elapsed, new RefreshTimerTick(@this));
                    timer.Start();
                    // Recorded only after the timer is running; this is the value later checked at
                    // the top of the block.
                    @this.tokenRefreshTimer = FSharpOption<Timer>.Some(timer);
                }
                // Returns the completed unit async that signals successful authentication.
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Zero();
            }
        }

        /// <summary>
        /// Same shape as AuthenticateTokenBind, but its binder validates the token and manages the
        /// refresh timer instead of only storing it.
        /// </summary>
        internal sealed class AuthenticateRetryBind : FSharpFunc<AsyncActivation<Unit>, AsyncReturn>
        {
            public FSharpAsync<Client.Token> computation;
            public FSharpFunc<Client.Token, FSharpAsync<Unit>> binder;

            internal AuthenticateRetryBind(FSharpAsync<Client.Token> computation, FSharpFunc<Client.Token, FSharpAsync<Unit>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Unit> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class AuthenticateWithRefresh : FSharpFunc<Unit, FSharpAsync<Unit>>
        {
            public TalteNixLicenseClient @this;
            internal AuthenticateWithRefresh(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// The authentication flow that can fail loudly: unlike AuthenticateStep, which only
            /// stores the token, its handler throws on a bad token and starts the refresh timer on
            /// the first good one.
            /// </summary>
            public override FSharpAsync<Unit> Invoke(Unit unitVar)
            {
                FSharpAsync<Client.Token> authentication = @this.authenticate();
                FSharpFunc<Client.Token, FSharpAsync<Unit>> handler = new TokenRefreshHandler(@this);
                return AsyncPrimitives.MakeAsync(new AuthenticateRetryBind(authentication, handler));
            }
        }

        internal sealed partial class QueryMessageRequest : FSharpFunc<Unit, FSharpAsync<string>>
        {
            public TalteNixLicenseClient @this;
            internal QueryMessageRequest(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Passes the result of getQueryMessage to RequestOrThrow and returns that string async
            /// unchanged, with no parsing step.
            /// </summary>
            public override FSharpAsync<string> Invoke(Unit unitVar)
            {
                return @this.RequestOrThrow(@this.getQueryMessage());
            }
        }

        /// <summary>
        /// Completes an activation with a ServerInfo that has already been deserialized.
        /// </summary>
        internal sealed class ServerInfoReturner : FSharpFunc<AsyncActivation<ServerInfo>, AsyncReturn>
        {
            public ServerInfo value;

            internal ServerInfoReturner(ServerInfo value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<ServerInfo> ctxt)
            {
                return AsyncActivation<ServerInfo>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Parses the response with FSharp.Json default settings; malformed or mismatched JSON
        /// throws inside Invoke and so fails the surrounding async.
        /// </summary>
        internal sealed class ServerInfoDeserializer : FSharpFunc<string, FSharpAsync<ServerInfo>>
        {
            internal ServerInfoDeserializer()
            {
            }

            public override FSharpAsync<ServerInfo> Invoke(string text)
            {
                ServerInfo info = FSharp.Json.Json.deserializeEx<ServerInfo>(FSharp.Json.JsonConfig.Default, text);
                return AsyncPrimitives.MakeAsync(new ServerInfoReturner(info));
            }

            internal static readonly ServerInfoDeserializer SharedInstance = new ServerInfoDeserializer();
        }

        /// <summary>
        /// Defers chaining the server-info response to its deserializer until the async runs.
        /// </summary>
        internal sealed class ServerInfoBind : FSharpFunc<AsyncActivation<ServerInfo>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<ServerInfo>> binder;

            internal ServerInfoBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<ServerInfo>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<ServerInfo> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class ServerInfoRequest : FSharpFunc<Unit, FSharpAsync<ServerInfo>>
        {
            public TalteNixLicenseClient @this;
            internal ServerInfoRequest(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Builds the request async and pairs it with the shared deserializer; nothing is sent
            /// until the returned async is started.
            /// </summary>
            public override FSharpAsync<ServerInfo> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.getServerInfo());
                FSharpFunc<string, FSharpAsync<ServerInfo>> deserialize = ServerInfoDeserializer.SharedInstance;
                return AsyncPrimitives.MakeAsync(new ServerInfoBind(response, deserialize));
            }
        }

        /// <summary>
        /// Completes an activation with the license data taken from an Ok result.
        /// </summary>
        internal sealed class LicenseInfoReturner : FSharpFunc<AsyncActivation<LicenseInfo>, AsyncReturn>
        {
            public LicenseInfo value;

            internal LicenseInfoReturner(LicenseInfo value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseInfo> ctxt)
            {
                return AsyncActivation<LicenseInfo>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Unlike the other deserializers, this one reads the body as an F# Result: the Ok case
        /// becomes the value and the Error string is raised as TalteNixLicensingException, so a
        /// server-side refusal is reported with that exception type rather than as a JSON error.
        /// </summary>
        internal sealed class LicenseInfoDeserializer : FSharpFunc<string, FSharpAsync<LicenseInfo>>
        {
            internal LicenseInfoDeserializer()
            {
            }

            public override FSharpAsync<LicenseInfo> Invoke(string text)
            {
                FSharpResult<LicenseInfo, string> parsed = FSharp.Json.Json.deserializeEx<FSharpResult<LicenseInfo, string>>(FSharp.Json.JsonConfig.Default, text);
                if (parsed.IsError)
                {
                    throw new TalteNixLicensingException(parsed.ErrorValue);
                }
                return AsyncPrimitives.MakeAsync(new LicenseInfoReturner(parsed.ResultValue));
            }

            internal static readonly LicenseInfoDeserializer SharedInstance = new LicenseInfoDeserializer();
        }

        /// <summary>
        /// Chains the license-info response to LicenseInfoDeserializer when the async runs.
        /// </summary>
        internal sealed class LicenseInfoBind : FSharpFunc<AsyncActivation<LicenseInfo>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<LicenseInfo>> binder;

            internal LicenseInfoBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<LicenseInfo>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseInfo> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class LicenseInfoRequest : FSharpFunc<Unit, FSharpAsync<LicenseInfo>>
        {
            public TalteNixLicenseClient @this;
            internal LicenseInfoRequest(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Same pattern as ServerInfoRequest, but any Error payload in the response ends up as
            /// TalteNixLicensingException.
            /// </summary>
            public override FSharpAsync<LicenseInfo> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.getLicenseInfo());
                FSharpFunc<string, FSharpAsync<LicenseInfo>> deserialize = LicenseInfoDeserializer.SharedInstance;
                return AsyncPrimitives.MakeAsync(new LicenseInfoBind(response, deserialize));
            }
        }

        /// <summary>
        /// Completes an activation with the parsed LicenseMerge value.
        /// </summary>
        internal sealed class LicenseMergeReturner : FSharpFunc<AsyncActivation<LicenseMerge>, AsyncReturn>
        {
            public LicenseMerge value;

            internal LicenseMergeReturner(LicenseMerge value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseMerge> ctxt)
            {
                return AsyncActivation<LicenseMerge>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Deserializes straight into LicenseMerge with default settings; parse errors throw inside
        /// the async.
        /// </summary>
        internal sealed class LicenseMergeDeserializer : FSharpFunc<string, FSharpAsync<LicenseMerge>>
        {
            internal LicenseMergeDeserializer()
            {
            }

            public override FSharpAsync<LicenseMerge> Invoke(string text)
            {
                LicenseMerge merge = FSharp.Json.Json.deserializeEx<LicenseMerge>(FSharp.Json.JsonConfig.Default, text);
                return AsyncPrimitives.MakeAsync(new LicenseMergeReturner(merge));
            }

            internal static readonly LicenseMergeDeserializer SharedInstance = new LicenseMergeDeserializer();
        }

        /// <summary>
        /// Defers chaining the summary response to LicenseMergeDeserializer.
        /// </summary>
        internal sealed class LicenseMergeBind : FSharpFunc<AsyncActivation<LicenseMerge>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<LicenseMerge>> binder;

            internal LicenseMergeBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<LicenseMerge>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseMerge> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class LicenseSummaryRequest : FSharpFunc<Unit, FSharpAsync<LicenseMerge>>
        {
            public TalteNixLicenseClient @this;
            internal LicenseSummaryRequest(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// getLicenseSummary provides the request; its text is read as a LicenseMerge.
            /// </summary>
            public override FSharpAsync<LicenseMerge> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.getLicenseSummary());
                FSharpFunc<string, FSharpAsync<LicenseMerge>> deserialize = LicenseMergeDeserializer.SharedInstance;
                return AsyncPrimitives.MakeAsync(new LicenseMergeBind(response, deserialize));
            }
        }

        /// <summary>
        /// Completes an activation with the parsed check-out response.
        /// </summary>
        internal sealed class LicenseResponseReturner : FSharpFunc<AsyncActivation<LicenseResponse>, AsyncReturn>
        {
            public LicenseResponse value;

            internal LicenseResponseReturner(LicenseResponse value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseResponse> ctxt)
            {
                return AsyncActivation<LicenseResponse>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Reads the body directly as LicenseResponse; there is no Result wrapper here, so any
        /// failure indication must be carried inside LicenseResponse itself.
        /// </summary>
        internal sealed class LicenseResponseDeserializer : FSharpFunc<string, FSharpAsync<LicenseResponse>>
        {
            internal LicenseResponseDeserializer()
            {
            }

            public override FSharpAsync<LicenseResponse> Invoke(string text)
            {
                LicenseResponse response = FSharp.Json.Json.deserializeEx<LicenseResponse>(FSharp.Json.JsonConfig.Default, text);
                return AsyncPrimitives.MakeAsync(new LicenseResponseReturner(response));
            }

            internal static readonly LicenseResponseDeserializer SharedInstance = new LicenseResponseDeserializer();
        }

        /// <summary>
        /// Defers chaining the check-out response to LicenseResponseDeserializer.
        /// </summary>
        internal sealed class LicenseResponseBind : FSharpFunc<AsyncActivation<LicenseResponse>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<LicenseResponse>> binder;

            internal LicenseResponseBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<LicenseResponse>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseResponse> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class CheckOutLicenseRequest : FSharpFunc<Unit, FSharpAsync<LicenseResponse>>
        {
            public TalteNixLicenseClient @this;
            /// <summary>
            /// The request captured at construction; the same value is sent each time the async
            /// built from this instance is run.
            /// </summary>
            public CheckOutRequest checkOutRequest;
            internal CheckOutLicenseRequest(TalteNixLicenseClient @this, CheckOutRequest checkOutRequest) { this.@this = @this; this.checkOutRequest = checkOutRequest; }

            /// <summary>
            /// Passes the captured checkOutRequest to checkOutLicense, then deserializes the reply
            /// as LicenseResponse.
            /// </summary>
            public override FSharpAsync<LicenseResponse> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.checkOutLicense(checkOutRequest));
                FSharpFunc<string, FSharpAsync<LicenseResponse>> deserialize = LicenseResponseDeserializer.SharedInstance;
                return AsyncPrimitives.MakeAsync(new LicenseResponseBind(response, deserialize));
            }
        }

        /// <summary>
        /// Completes an activation with the constant true; stateless and shared.
        /// </summary>
        internal sealed class TrueReturner : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            internal TrueReturner()
            {
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncActivation<bool>.Success(ctxt, true);
            }

            internal static readonly TrueReturner SharedInstance = new TrueReturner();
        }

        /// <summary>
        /// Produces an async that always yields true without doing any work; each call returns a
        /// new async built around the shared TrueReturner.
        /// </summary>
        internal sealed class TrueAsyncProvider : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            internal TrueAsyncProvider()
            {
            }

            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                return AsyncPrimitives.MakeAsync(TrueReturner.SharedInstance);
            }

            internal static readonly TrueAsyncProvider SharedInstance = new TrueAsyncProvider();
        }

        /// <summary>
        /// Completes an activation with the extracted LicenseUpdateResult.
        /// </summary>
        internal sealed class LicenseUpdateResultReturner : FSharpFunc<AsyncActivation<LicenseUpdateResult>, AsyncReturn>
        {
            public LicenseUpdateResult value;

            internal LicenseUpdateResultReturner(LicenseUpdateResult value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseUpdateResult> ctxt)
            {
                return AsyncActivation<LicenseUpdateResult>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// The body is a wrapper object; only its result field is kept, so any other fields in
        /// LicenseUpdateResultObj are discarded here.
        /// </summary>
        internal sealed class LicenseUpdateResultDeserializer : FSharpFunc<string, FSharpAsync<LicenseUpdateResult>>
        {
            internal LicenseUpdateResultDeserializer()
            {
            }

            public override FSharpAsync<LicenseUpdateResult> Invoke(string text)
            {
                LicenseUpdateResult result = FSharp.Json.Json.deserializeEx<LicenseUpdateResultObj>(FSharp.Json.JsonConfig.Default, text).result;
                return AsyncPrimitives.MakeAsync(new LicenseUpdateResultReturner(result));
            }

            internal static readonly LicenseUpdateResultDeserializer SharedInstance = new LicenseUpdateResultDeserializer();
        }

        /// <summary>
        /// Defers chaining the update response to LicenseUpdateResultDeserializer.
        /// </summary>
        internal sealed class LicenseUpdateResultBind : FSharpFunc<AsyncActivation<LicenseUpdateResult>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<LicenseUpdateResult>> binder;

            internal LicenseUpdateResultBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<LicenseUpdateResult>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<LicenseUpdateResult> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class UpdateLicenseRequest : FSharpFunc<Unit, FSharpAsync<LicenseUpdateResult>>
        {
            public TalteNixLicenseClient @this;
            /// <summary>
            /// The license text passed to updateLicense.
            /// </summary>
            public string lic;
            internal UpdateLicenseRequest(TalteNixLicenseClient @this, string lic) { this.@this = @this; this.lic = lic; }

            /// <summary>
            /// Sends lic through updateLicense and RequestOrThrow, then unwraps the result field of
            /// the JSON reply.
            /// </summary>
            public override FSharpAsync<LicenseUpdateResult> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.updateLicense(lic));
                FSharpFunc<string, FSharpAsync<LicenseUpdateResult>> deserialize = LicenseUpdateResultDeserializer.SharedInstance;
                return AsyncPrimitives.MakeAsync(new LicenseUpdateResultBind(response, deserialize));
            }
        }

        /// <summary>
        /// Completes an activation with the stored text.
        /// </summary>
        internal sealed class TextReturner : FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            public string text;

            internal TextReturner(string text)
            {
                this.text = text;
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return AsyncActivation<string>.Success(ctxt, text);
            }
        }

        /// <summary>
        /// Identity binder: returns the response text unchanged, so the bind in LogsRequest adds an
        /// extra step but no transformation.
        /// </summary>
        internal sealed class TextPassthrough : FSharpFunc<string, FSharpAsync<string>>
        {
            internal TextPassthrough()
            {
            }

            public override FSharpAsync<string> Invoke(string text)
            {
                return AsyncPrimitives.MakeAsync(new TextReturner(text));
            }

            internal static readonly TextPassthrough SharedInstance = new TextPassthrough();
        }

        /// <summary>
        /// Defers chaining a string async to a string binder when the async runs.
        /// </summary>
        internal sealed class TextBind : FSharpFunc<AsyncActivation<string>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<string>> binder;

            internal TextBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<string>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<string> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class LogsRequest : FSharpFunc<Unit, FSharpAsync<string>>
        {
            public TalteNixLicenseClient @this;
            internal LogsRequest(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// The logs are returned exactly as the server sent them.
            /// </summary>
            public override FSharpAsync<string> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.getLogs());
                FSharpFunc<string, FSharpAsync<string>> passthrough = TextPassthrough.SharedInstance;
                return AsyncPrimitives.MakeAsync(new TextBind(response, passthrough));
            }
        }

        /// <summary>
        /// Completes an activation with the stored boolean.
        /// </summary>
        internal sealed class BoolValueReturner : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public bool value;

            internal BoolValueReturner(bool value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncActivation<bool>.Success(ctxt, value);
            }
        }

        /// <summary>
        /// Turns a pulse response into a flag: true only when the text has at least one
        /// non-whitespace character. For example "" or " \n" gives false, "ok" gives true, and a
        /// null string gives false.
        /// </summary>
        internal sealed class NonBlankChecker : FSharpFunc<string, FSharpAsync<bool>>
        {
            internal NonBlankChecker()
            {
            }

            public override FSharpAsync<bool> Invoke(string text)
            {
                bool hasContent = !string.IsNullOrWhiteSpace(text);
                return AsyncPrimitives.MakeAsync(new BoolValueReturner(hasContent));
            }

            internal static readonly NonBlankChecker SharedInstance = new NonBlankChecker();
        }

        /// <summary>
        /// Defers chaining the pulse response to NonBlankChecker.
        /// </summary>
        internal sealed class NonBlankBind : FSharpFunc<AsyncActivation<bool>, AsyncReturn>
        {
            public FSharpAsync<string> computation;
            public FSharpFunc<string, FSharpAsync<bool>> binder;

            internal NonBlankBind(FSharpAsync<string> computation, FSharpFunc<string, FSharpAsync<bool>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<bool> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class PulseRequest : FSharpFunc<Unit, FSharpAsync<bool>>
        {
            public TalteNixLicenseClient @this;
            /// <summary>
            /// Forwarded unchanged to getPulse; this class does not interpret it.
            /// </summary>
            public bool keepAlive;
            internal PulseRequest(TalteNixLicenseClient @this, bool keepAlive) { this.@this = @this; this.keepAlive = keepAlive; }

            /// <summary>
            /// A request failure still throws through RequestOrThrow; false means only that the
            /// server answered with blank text.
            /// </summary>
            public override FSharpAsync<bool> Invoke(Unit unitVar)
            {
                FSharpAsync<string> response = @this.RequestOrThrow(@this.getPulse(keepAlive));
                FSharpFunc<string, FSharpAsync<bool>> check = NonBlankChecker.SharedInstance;
                return AsyncPrimitives.MakeAsync(new NonBlankBind(response, check));
            }
        }

        /// <summary>
        /// Three-argument OptimizedClosures adapter, so callers can pass url, request data and
        /// token in one call instead of one at a time; forwards to the shared
        /// Client.httpRequestString.
        /// </summary>
        internal sealed class HttpRequestStringInvoker : OptimizedClosures.FSharpFunc<string, Client.HttpRequestData, Client.Token, FSharpAsync<string>>
        {
            internal HttpRequestStringInvoker()
            {
            }

            public override FSharpAsync<string> Invoke(string url, Client.HttpRequestData requestData, Client.Token token)
            {
                return Client.httpRequestString(url, requestData, token);
            }

            internal static readonly HttpRequestStringInvoker SharedInstance = new HttpRequestStringInvoker();
        }

        internal sealed partial class HttpRequestFuncInvoker : OptimizedClosures.FSharpFunc<string, Client.HttpRequestData, Client.Token, FSharpAsync<string>>
        {
            public TalteNixLicenseClient @this;
            internal HttpRequestFuncInvoker(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Forwards to the client's own httpRequestFunc, so a function configured on the client
            /// replaces the default transport for that instance.
            /// </summary>
            public override FSharpAsync<string> Invoke(string url, Client.HttpRequestData requestData, Client.Token token)
            {
                return @this.httpRequestFunc.Invoke(url, requestData, token);
            }
        }

        internal sealed class PortFormatter : FSharpFunc<ushort, string>
        {
            public FSharpFunc<ushort, string> PortFormat;

            internal PortFormatter(FSharpFunc<ushort, string> portFormat)
            {
                PortFormat = portFormat;
            }

            public override string Invoke(ushort port)
            {
                return PortFormat.Invoke(port);
            }
        }

        internal sealed class HostPortFormatter : FSharpFunc<string, FSharpFunc<ushort, string>>
        {
            public FSharpFunc<string, FSharpFunc<ushort, string>> HostFormat;

            internal HostPortFormatter(FSharpFunc<string, FSharpFunc<ushort, string>> hostFormat)
            {
                HostFormat = hostFormat;
            }

            public override FSharpFunc<ushort, string> Invoke(string host)
            {
                FSharpFunc<ushort, string> portFormat = HostFormat.Invoke(host);
                return new PortFormatter(portFormat);
            }
        }

        /// <summary>
        /// Fixes the request type, transport function and base URL so that only the token remains
        /// to be supplied; the call itself goes to Client.tryRequest.
        /// </summary>
        internal sealed class TryRequestClosure : FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>>
        {
            public Client.RequestType requestType;
            public FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> RequestFunc;
            public string baseUrl;

            internal TryRequestClosure(Client.RequestType requestType, FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> requestFunc, string baseUrl)
            {
                this.requestType = requestType;
                RequestFunc = requestFunc;
                this.baseUrl = baseUrl;
            }

            public override FSharpAsync<FSharpResult<string, Exception>> Invoke(Client.Token token)
            {
                return Client.tryRequest(RequestFunc, baseUrl, requestType, token);
            }
        }

        internal sealed partial class HttpsRequestByAddress : FSharpFunc<IPAddress[], FSharpAsync<FSharpResult<string, Exception>>>
        {
            public TalteNixLicenseClient @this;
            public Client.RequestType requestType;
            public FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> RequestFunc;
            public Client.Token token;
            internal HttpsRequestByAddress(TalteNixLicenseClient @this, Client.RequestType requestType, FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> requestFunc, Client.Token token) { this.@this = @this; this.requestType = requestType; RequestFunc = requestFunc; this.token = token; }

            public override FSharpAsync<FSharpResult<string, Exception>> Invoke(IPAddress[] addresses)
            {
                string baseUrl = string.Format("https://{0}:{1}/v2", @this.targetHost, @this.port);
                return Client.tryRequest(RequestFunc, baseUrl, requestType, token);
            }
        }

        /// <summary>
        /// Runs the DNS lookup and then the HTTPS request, feeding the address array to
        /// HttpsRequestByAddress.
        /// </summary>
        internal sealed class IPAddressBind : FSharpFunc<AsyncActivation<FSharpResult<string, Exception>>, AsyncReturn>
        {
            public FSharpAsync<IPAddress[]> computation;
            public FSharpFunc<IPAddress[], FSharpAsync<FSharpResult<string, Exception>>> binder;

            internal IPAddressBind(FSharpAsync<IPAddress[]> computation, FSharpFunc<IPAddress[], FSharpAsync<FSharpResult<string, Exception>>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, Exception>> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class DnsResolveRequest : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, Exception>>>
        {
            public TalteNixLicenseClient @this;
            public Client.RequestType requestType;
            public FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> RequestFunc;
            public Client.Token token;
            internal DnsResolveRequest(TalteNixLicenseClient @this, Client.RequestType requestType, FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> requestFunc, Client.Token token) { this.@this = @this; this.requestType = requestType; RequestFunc = requestFunc; this.token = token; }

            /// <summary>
            /// Gets the host's addresses asynchronously before any request is made; a host that
            /// cannot be resolved makes the awaited task fault, and that exception is later caught
            /// by TryWithFallback.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, Exception>> Invoke(Unit unitVar)
            {
                FSharpAsync<IPAddress[]> lookup = FSharpAsync.AwaitTask(Dns.GetHostAddressesAsync(@this.targetHost));
                FSharpFunc<IPAddress[], FSharpAsync<FSharpResult<string, Exception>>> request = new HttpsRequestByAddress(@this, requestType, RequestFunc, token);
                return AsyncPrimitives.MakeAsync(new IPAddressBind(lookup, request));
            }
        }

        /// <summary>
        /// Completes an activation with a fixed result; HostLookupFailure uses it to return an
        /// already-finished Error.
        /// </summary>
        internal sealed class ResultReturner : FSharpFunc<AsyncActivation<FSharpResult<string, Exception>>, AsyncReturn>
        {
            public FSharpResult<string, Exception> value;

            internal ResultReturner(FSharpResult<string, Exception> value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, Exception>> ctxt)
            {
                return AsyncActivation<FSharpResult<string, Exception>>.Success(ctxt, value);
            }
        }

        internal sealed partial class HostLookupFallback : FSharpFunc<Exception, FSharpOption<FSharpAsync<FSharpResult<string, Exception>>>>
        {
            public TalteNixLicenseClient @this;
            internal HostLookupFallback(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Returns Some for every exception, so TryWith handles all of them and none
            /// propagates; any failure during lookup or request is reported as the
            /// hostname-not-found error.
            /// </summary>
            public override FSharpOption<FSharpAsync<FSharpResult<string, Exception>>> Invoke(Exception exn)
            {
                return FSharpOption<FSharpAsync<FSharpResult<string, Exception>>>.Some(HostLookupFailure(@this, exn));
            }
        }

        internal sealed partial class TryWithFallback : FSharpFunc<AsyncActivation<FSharpResult<string, Exception>>, AsyncReturn>
        {
            public TalteNixLicenseClient @this;
            public FSharpAsync<FSharpResult<string, Exception>> computation;
            internal TryWithFallback(TalteNixLicenseClient @this, FSharpAsync<FSharpResult<string, Exception>> computation) { this.@this = @this; this.computation = computation; }

            /// <summary>
            /// Runs the computation under AsyncPrimitives.TryWith so exceptions thrown while it
            /// executes are passed to HostLookupFallback.
            /// </summary>
            public override AsyncReturn Invoke(AsyncActivation<FSharpResult<string, Exception>> ctxt)
            {
                return AsyncPrimitives.TryWith(ctxt, computation, new HostLookupFallback(@this));
            }
        }

        internal sealed partial class DnsResolveWithFallback : FSharpFunc<Unit, FSharpAsync<FSharpResult<string, Exception>>>
        {
            public TalteNixLicenseClient @this;
            public Client.RequestType requestType;
            public FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> RequestFunc;
            public Client.Token token;
            internal DnsResolveWithFallback(TalteNixLicenseClient @this, Client.RequestType requestType, FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> requestFunc, Client.Token token) { this.@this = @this; this.requestType = requestType; RequestFunc = requestFunc; this.token = token; }

            /// <summary>
            /// Delay makes the DNS call start inside the protected region, so exceptions raised
            /// while building the chain are also caught by the fallback.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, Exception>> Invoke(Unit unitVar)
            {
                FSharpAsync<FSharpResult<string, Exception>> resolve = ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new DnsResolveRequest(@this, requestType, RequestFunc, token));
                return AsyncPrimitives.MakeAsync(new TryWithFallback(@this, resolve));
            }
        }

        internal sealed partial class TokenRequestStep : FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>>
        {
            public TalteNixLicenseClient @this;
            public Client.RequestType requestType;
            public FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> RequestFunc;
            internal TokenRequestStep(TalteNixLicenseClient @this, Client.RequestType requestType, FSharpFunc<string, FSharpFunc<Client.HttpRequestData, FSharpFunc<Client.Token, FSharpAsync<string>>>> requestFunc) { this.@this = @this; this.requestType = requestType; RequestFunc = requestFunc; }

            /// <summary>
            /// Called with the token to use; it returns a delayed async, so no DNS lookup or
            /// request starts until the result is run.
            /// </summary>
            public override FSharpAsync<FSharpResult<string, Exception>> Invoke(Client.Token token)
            {
                return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(new DnsResolveWithFallback(@this, requestType, RequestFunc, token));
            }
        }

        internal sealed partial class HttpRequestFactory : FSharpFunc<Client.RequestType, FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>>>
        {
            public TalteNixLicenseClient @this;
            internal HttpRequestFactory(TalteNixLicenseClient @this) { this.@this = @this; }

            /// <summary>
            /// Curried entry point: applying a request type gives a function that still needs a
            /// token, matching the shape makeHttpRequest returns.
            /// </summary>
            public override FSharpFunc<Client.Token, FSharpAsync<FSharpResult<string, Exception>>> Invoke(Client.RequestType requestType)
            {
                return @this.makeHttpRequest(requestType);
            }
        }

        /// <summary>
        /// Completes an activation with a parsed or failed token.
        /// </summary>
        internal sealed class TokenReturner : FSharpFunc<AsyncActivation<Client.Token>, AsyncReturn>
        {
            public Client.Token value;

            internal TokenReturner(Client.Token value)
            {
                this.value = value;
            }

            public override AsyncReturn Invoke(AsyncActivation<Client.Token> ctxt)
            {
                return AsyncActivation<Client.Token>.Success(ctxt, value);
            }
        }

        internal sealed class TokenResponseParser : FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<Client.Token>>
        {
            internal TokenResponseParser()
            {
            }

            /// <summary>
            /// Maps an authentication response to a token. An Error result becomes Invalid carrying
            /// the same exception. An Ok body is parsed as JSON and its "token" property read as a
            /// string: {"token":"abc"} gives Valid "abc", while a null, empty or whitespace value
            /// gives Invalid with "No token provided".
            /// </summary>
            public override FSharpAsync<Client.Token> Invoke(FSharpResult<string, Exception> result)
            {
                Client.Token token;
                if (result.IsError)
                {
                    token = Client.Token.NewInvalid(result.ErrorValue);
                }
                else
                {
                    // Malformed JSON makes the parse throw inside Invoke, which fails the
                    // authentication async instead of producing an Invalid token.
                    JsonValueOptionAndPath property = JsonRuntime.TryGetPropertyUnpackedWithPath(JsonDocument.Create(new StringReader(result.ResultValue)), "token");
                    string value = JsonRuntime.GetNonOptionalValue<string>(property.Path, JsonRuntime.ConvertString("", property.JsonOpt), property.JsonOpt);
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        token = Client.Token.NewInvalid(new Exception("No token provided"));
                    }
                    else
                    {
                        token = Client.Token.NewValid(value);
                    }
                }
                return AsyncPrimitives.MakeAsync(new TokenReturner(token));
            }

            internal static readonly TokenResponseParser SharedInstance = new TokenResponseParser();
        }

        /// <summary>
        /// Defers chaining the raw authentication response to TokenResponseParser.
        /// </summary>
        internal sealed class TokenResponseBind : FSharpFunc<AsyncActivation<Client.Token>, AsyncReturn>
        {
            public FSharpAsync<FSharpResult<string, Exception>> computation;
            public FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<Client.Token>> binder;

            internal TokenResponseBind(FSharpAsync<FSharpResult<string, Exception>> computation, FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<Client.Token>> binder)
            {
                this.computation = computation;
                this.binder = binder;
            }

            public override AsyncReturn Invoke(AsyncActivation<Client.Token> ctxt)
            {
                return AsyncPrimitives.Bind(ctxt, computation, binder);
            }
        }

        internal sealed partial class AuthenticationTokenRequest : FSharpFunc<Unit, FSharpAsync<Client.Token>>
        {
            public TalteNixLicenseClient @this;
            internal AuthenticationTokenRequest(TalteNixLicenseClient @this) { this.@this = @this; }

            public override FSharpAsync<Client.Token> Invoke(Unit unitVar)
            {
                // Applies the factory to an Authentication request carrying clientName and to
                // Token.Unrequested in one call, so the authentication call itself is sent without
                // an existing token; the response is then parsed into a new token.
                FSharpAsync<FSharpResult<string, Exception>> response = FSharpFunc<Client.RequestType, Client.Token>.InvokeFast<FSharpAsync<FSharpResult<string, Exception>>>(new HttpRequestFactory(@this), Client.RequestType.NewAuthentication(@this.clientName), Client.Token.Unrequested);
                FSharpFunc<FSharpResult<string, Exception>, FSharpAsync<Client.Token>> parse = TokenResponseParser.SharedInstance;
                return AsyncPrimitives.MakeAsync(new TokenResponseBind(response, parse));
            }
        }
    }
}
