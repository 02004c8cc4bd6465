/*
 * Connects script requests to AvsValue objects found from script arguments: it reads,
 * extended-reads, sets and interpolates values, and turns lookup or conversion failures into error
 * ScriptValues instead of exceptions. Each synchronous value method first checks the application
 * context's OnUserInterfaceThread; from another thread it re-invokes itself through the main
 * Dispatcher with Invoke at Background priority and blocks until that returns, so the lookup and
 * value work happen on the UI thread. The Queue methods instead post with BeginInvoke at
 * ApplicationIdle and return at once. The context comes from ServiceLocator on every call rather
 * than being stored.
 */
using System;

namespace App.ScriptHosting
{
    public partial class ScriptHost : IScriptHostBase
    {
        public System.IDisposable BeginScope()
        {
            return new NoOpScope();
        }

        #region publics
        public ScriptHost()
        {
        }

        /// <summary>
        /// Plain stored flag with no side effects here; because the composition module binds this
        /// class as a singleton, one value is shared by everything that resolves IScriptHostBase.
        /// The U1 marshalling attributes fix the bool at one byte for native callers.
        /// </summary>
        public virtual bool DisableOutput
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return this.disableOutput;
            }

            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                this.disableOutput = value;
            }
        }

        /// <summary>
        /// Posts DeleteModule with the module name to the main dispatcher and returns before it
        /// runs; ApplicationIdle priority means it waits until higher-priority dispatcher work,
        /// such as input and rendering, is done.
        /// </summary>
        public void QueueDeleteModule(string moduleName)
        {
            IApplicationContext context =
                ServiceLocator.Current.GetInstance<IApplicationContext>();
            // The args array must list values in the delegate's parameter order, since the
            // dispatcher passes them positionally.
            object[] args = new object[]
            {
                moduleName
            };
            System.Windows.Threading.Dispatcher dispatcher = context.MainDispatcher;
            System.Action<string> action = this.DeleteModule;
            dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle, args);
        }

        /// <summary>
        /// Resolves each side of the request separately: the input port is looked up on the module
        /// named as input, the output port on the module named as output, and the two are paired
        /// into a ConnectionInfo. Unlike the value methods, this does not switch to the UI thread.
        /// </summary>
        public ConnectionInfo CreateConnectionInfo(PortConnectionRequest request)
        {
            EvsCore.Application.IModuleInformation inputModule = this.FindModuleInformation(request.InputPortModule);
            EvsCore.Application.IModuleInformation outputModule = this.FindModuleInformation(request.OutputPortModule);
            PortPair inputPort = inputModule.FindInputPortFromConnection(request);
            PortPair outputPort = outputModule.FindOutputPortFromConnection(request);
            return new ConnectionInfo(inputPort, outputPort);
        }

        /// <summary>
        /// Returns a value's script form. Example: off the UI thread, the call is re-run on the
        /// main dispatcher; on it, an argument whose ToString gives X and which FindAvsValue cannot
        /// resolve yields the error "Unable to return value for X".
        /// </summary>
        public EvsCore.Scripting.ScriptValue GetValueForScript(IScriptArgument parameter)
        {
            IApplicationContext context =
                ServiceLocator.Current.GetInstance<IApplicationContext>();
            if (!context.OnUserInterfaceThread)
            {
                object[] array = new object[]
                {
                    parameter
                };
                System.Windows.Threading.Dispatcher dispatcher = context.MainDispatcher;
                System.Func<IScriptArgument, EvsCore.Scripting.ScriptValue> func = this.GetValueForScript;
                // Invoke blocks this thread until the UI thread finishes the recursive call; the
                // as cast gives null if the dispatcher returns anything that is not a ScriptValue.
                EvsCore.Scripting.ScriptValue result = dispatcher.Invoke(func, System.Windows.Threading.DispatcherPriority.Background, array) as EvsCore.Scripting.ScriptValue;
                System.GC.KeepAlive(this);
                return result;
            }
            if (parameter != null)
            {
                EvsCore.Avs.AvsValue avsValue = this.FindAvsValue(parameter);
                if (avsValue != null)
                {
                    EvsCore.Scripting.ScriptValue result2;
                    // GetScriptValue and ScriptValue.Create both run inside the try, so any
                    // exception either throws becomes the same error text as an unresolved
                    // argument.
                    try
                    {
                        EvsCore.Scripting.ScriptValue result = EvsCore.Scripting.ScriptValue.Create(avsValue.GetScriptValue());
                        System.GC.KeepAlive(this);
                        return result;
                    }
                    catch (Exception)
                    {
                        string text = parameter.ToString();
                        result2 = EvsCore.Scripting.ScriptValue.CreateError(System.String.Format(
                            "Unable to return value for {0}",
                            text));
                    }

                    System.GC.KeepAlive(this);
                    return result2;
                }
            }

            // Reached when parameter is null or FindAvsValue returns null; a null parameter
            // formats as an empty name, giving "Unable to return value for ".
            string text2 = parameter?.ToString();
            EvsCore.Scripting.ScriptValue result3 =
                EvsCore.Scripting.ScriptValue.CreateError(System.String.Format(
                    "Unable to return value for {0}",
                    text2));
            System.GC.KeepAlive(this);
            return result3;
        }

        /// <summary>
        /// Same flow as GetValueForScript, including thread switching and error text, except that
        /// the value is taken from GetExtendedScriptValue; a change to the rules of one method
        /// usually belongs in both.
        /// </summary>
        public EvsCore.Scripting.ScriptValue GetExtendedValueForScript(IScriptArgument parameter)
        {
            IApplicationContext context =
                ServiceLocator.Current.GetInstance<IApplicationContext>();
            if (!context.OnUserInterfaceThread)
            {
                object[] array = new object[]
                {
                    parameter
                };
                System.Windows.Threading.Dispatcher dispatcher = context.MainDispatcher;
                System.Func<IScriptArgument, EvsCore.Scripting.ScriptValue> func = this.GetExtendedValueForScript;
                EvsCore.Scripting.ScriptValue result = dispatcher.Invoke(func, System.Windows.Threading.DispatcherPriority.Background, array) as EvsCore.Scripting.ScriptValue;
                System.GC.KeepAlive(this);
                return result;
            }
            if (parameter != null)
            {
                EvsCore.Avs.AvsValue avsValue = this.FindAvsValue(parameter);
                if (avsValue != null)
                {

                    EvsCore.Scripting.ScriptValue result2;
                    try
                    {
                        EvsCore.Scripting.ScriptValue result = EvsCore.Scripting.ScriptValue.Create(avsValue.GetExtendedScriptValue());
                        System.GC.KeepAlive(this);
                        return result;
                    }
                    catch (Exception)
                    {
                        string text = parameter.ToString();
                        result2 = EvsCore.Scripting.ScriptValue.CreateError(System.String.Format(
                            "Unable to return value for {0}",
                            text));
                    }

                    System.GC.KeepAlive(this);
                    return result2;
                }
            }


            string text2 = parameter?.ToString();
            EvsCore.Scripting.ScriptValue result3 =
                EvsCore.Scripting.ScriptValue.CreateError(System.String.Format(
                    "Unable to return value for {0}",
                    text2));
            System.GC.KeepAlive(this);
            return result3;
        }

        /// <summary>
        /// Order of steps: resolve the AvsValue, refuse if a presentation is running and the value
        /// does not allow presentations, refresh the context if the value asks for it before
        /// setting, set from the string, refresh again if it asks for it after, and return the
        /// value read back.
        /// </summary>
        public EvsCore.Scripting.ScriptValue SetValueFromScript(string value, IScriptArgument parameter)
        {
            IApplicationContext context =
                ServiceLocator.Current.GetInstance<IApplicationContext>();
            if (!context.OnUserInterfaceThread)
            {
                object[] array = new object[]
                {
                    value,
                    parameter
                };
                System.Windows.Threading.Dispatcher dispatcher = context.MainDispatcher;
                System.Func<string, IScriptArgument, EvsCore.Scripting.ScriptValue> func = this.SetValueFromScript;
                EvsCore.Scripting.ScriptValue result = dispatcher.Invoke(func, System.Windows.Threading.DispatcherPriority.Background, array) as EvsCore.Scripting.ScriptValue;
                System.GC.KeepAlive(this);
                return result;
            }
            if (parameter != null)
            {
                EvsCore.Avs.AvsValue avsValue = this.FindAvsValue(parameter);
                if (avsValue != null)
                {
                    // The presentation tracker is fetched only once a value is found, so
                    // unresolved arguments never touch it.
                    EvsCore.Services.PresentationStateTracker presentationState =
                        ServiceLocator.Current.GetInstance<EvsCore.Services.PresentationStateTracker>();
                    if (presentationState.IsPresentation && !avsValue.AllowForPresentations)
                    {
                        EvsCore.Scripting.ScriptValue result = EvsCore.Scripting.ScriptValue.CreateError(
                            "Unable to set value");
                        System.GC.KeepAlive(this);
                        return result;
                    }

                    // The BeforeSet refresh runs even when the set that follows fails.
                    if (avsValue.RefreshRequiredForScripting == RefreshRequirement.BeforeSet)
                    {
                        context.Refresh();
                    }

                    // When SetFromScriptValue returns false, the AfterSet refresh is skipped and
                    // the caller gets "Unable to set value".
                    if (avsValue.SetFromScriptValue(value))
                    {
                        if (avsValue.RefreshRequiredForScripting == RefreshRequirement.AfterSet)
                        {
                            context.Refresh();
                        }

                        // Reads back avsValue.ScriptValue rather than echoing the input string, so
                        // the caller sees the value as the object holds it after the set.
                        EvsCore.Scripting.ScriptValue result = EvsCore.Scripting.ScriptValue.Create(
                            avsValue.ScriptValue);
                        System.GC.KeepAlive(this);
                        return result;
                    }

                    EvsCore.Scripting.ScriptValue result2 = EvsCore.Scripting.ScriptValue
                        .CreateError("Unable to set value");
                    System.GC.KeepAlive(this);
                    return result2;
                }
            }

            // Unresolved or null arguments produce "Parameter [X] not found." for an argument
            // printing as X, or "Parameter [] not found." for null.
            string text = parameter?.ToString();
            EvsCore.Scripting.ScriptValue result3 =
                EvsCore.Scripting.ScriptValue.CreateError(
                    System.String.Format("Parameter [{0}] not found.", text));
            System.GC.KeepAlive(this);
            return result3;
        }

        /// <summary>
        /// Fire-and-forget form of SetValueFromScript: posts ApplySetValue at ApplicationIdle and
        /// returns immediately, so the caller never sees the resulting value or error text.
        /// </summary>
        public void QueueSetValue(string value, IScriptArgument parameter)
        {
            IApplicationContext context =
                ServiceLocator.Current.GetInstance<IApplicationContext>();
            object[] args = new object[]
            {
                value,
                parameter
            };
            System.Windows.Threading.Dispatcher dispatcher = context.MainDispatcher;
            System.Action<string, IScriptArgument> action = this.ApplySetValue;
            dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.ApplicationIdle, args);
        }

        /// <summary>
        /// After the same thread switch, lookup and presentation check as SetValueFromScript, asks
        /// the AvsValue for the string between startValue and endValue at the given fraction using
        /// mode, and wraps it; no context refresh is done here.
        /// </summary>
        public EvsCore.Scripting.ScriptValue InterpolateValueForScript(string startValue, string endValue, double fraction,
            InterpolationMode mode, IScriptArgument parameter)
        {
            IApplicationContext context =
                ServiceLocator.Current.GetInstance<IApplicationContext>();
            if (!context.OnUserInterfaceThread)
            {
                // fraction and mode are boxed into the object array in parameter order; a mismatch
                // in order or type would fail when the dispatcher invokes the delegate.
                object[] array = new object[]
                {
                    startValue,
                    endValue,
                    fraction,
                    mode,
                    parameter
                };
                System.Windows.Threading.Dispatcher dispatcher = context.MainDispatcher;
                System.Func
                        <
                            string,
                            string,
                            double,
                            InterpolationMode,
                            IScriptArgument,
                            EvsCore.Scripting.ScriptValue
                        >
                    func = this.InterpolateValueForScript;
                EvsCore.Scripting.ScriptValue result = dispatcher.Invoke(func, System.Windows.Threading.DispatcherPriority.Background, array) as EvsCore.Scripting.ScriptValue;
                System.GC.KeepAlive(this);
                return result;
            }

            if (parameter != null)
            {
                EvsCore.Avs.AvsValue avsValue = this.FindAvsValue(parameter);
                if (avsValue != null)
                {
                    EvsCore.Services.PresentationStateTracker presentationState =
                        ServiceLocator.Current.GetInstance<EvsCore.Services.PresentationStateTracker>();
                    if (presentationState.IsPresentation && !avsValue.AllowForPresentations)
                    {
                        EvsCore.Scripting.ScriptValue result = EvsCore.Scripting.ScriptValue.CreateError(
                            "Unable to interpolate value");
                        System.GC.KeepAlive(this);
                        return result;
                    }

                    string text = avsValue.InterpolateValue(startValue, endValue, fraction, mode);
                    // A null result from InterpolateValue is the failure signal and becomes
                    // "Unable to interpolate value"; any non-null string, even an empty one, is
                    // returned as a value.
                    if (text != null)
                    {
                        EvsCore.Scripting.ScriptValue result = EvsCore.Scripting.ScriptValue.Create(text);
                        System.GC.KeepAlive(this);
                        return result;
                    }

                    EvsCore.Scripting.ScriptValue result2 = EvsCore.Scripting.ScriptValue
                        .CreateError("Unable to interpolate value");
                    System.GC.KeepAlive(this);
                    return result2;
                }
            }

            string text2 = parameter?.ToString();
            EvsCore.Scripting.ScriptValue result3 =
                EvsCore.Scripting.ScriptValue.CreateError(
                    System.String.Format("Parameter [{0}] not found.", text2));
            System.GC.KeepAlive(this);
            return result3;
        }
        #endregion publics

        #region protects
        /// <summary>
        /// Void wrapper whose signature matches Action&lt;string, IScriptArgument&gt; so
        /// QueueSetValue can post it to the dispatcher; the ScriptValue result is dropped.
        /// </summary>
        protected void ApplySetValue(string value, IScriptArgument parameter)
        {
            this.SetValueFromScript(value, parameter);
        }
        #endregion protects

        #region data
        /// <summary>
        /// Backing store for DisableOutput; starts false.
        /// </summary>
        private bool disableOutput;
        #endregion data
    }
}
