using System;
 using System.Reflection;
 using System.Runtime.CompilerServices;
 using System.Windows.Input;
 
 namespace TalteNix.Wpf.Light.Mvvm
 {
     /// <summary>
     /// Extension helpers that wrap delegates into INotifyCommand instances. Execute and CanExecute
     /// run synchronously on whichever thread calls them.
     /// </summary>
     public static class Command
     {
         // Keeps each requery handler alive for as long as its command lives.
         private static readonly ConditionalWeakTable<INotifyCommand, EventHandler> RequeryHandlers = new ConditionalWeakTable<INotifyCommand, EventHandler>();
         /// <summary>
         /// Re-raises CanExecuteChanged whenever WPF suggests a requery, such as after input or
         /// focus changes, so canExecute is re-evaluated without explicit calls. Returns the same
         /// command so the call can be chained onto a Create method.
         /// </summary>
         public static INotifyCommand UsingCommandManager(this INotifyCommand command)
         {
             CommandManager.RequerySuggested += RequeryHandlers.GetValue(command, c => (sender, args) => c.RaiseCanExecuteChanged());
             return command;
         }
         
         /// <summary>
         /// Creates a simple <see cref="ICommand"/> implementation that executes the given <paramref name="action"/> on the UI thread, and is always executable.
         /// </summary>
         /// <param name="action">The action to execute.</param>
         /// <returns>The command instance.</returns>
         public static INotifyCommand CreateSync(Action action)
         {
             return new CommandImplementation(_ => action(), _ => true);
         }
         
         /// <summary>
         /// Creates a simple <see cref="ICommand"/> implementation that executes the given <paramref name="action"/> on the UI thread, and uses the given <paramref name="canExecute"/> method to determine if it's executable.
         /// </summary>
         /// <param name="action">The action to execute.</param>
         /// <param name="canExecute">A function returning whether the command is executable or not.</param>
         /// <returns>The command instance.</returns>
         public static INotifyCommand CreateSync(Action action, Func<bool> canExecute)
         {
             return new CommandImplementation(_ => action(), _ => canExecute());
         }
         
         /// <summary>
         /// Creates a simple <see cref="ICommand"/> implementation that executes the given <paramref name="action"/> on the UI thread, always passing the command parameter, and uses the given <paramref name="canExecute"/> method to determine if it's executable.
         /// </summary>
         /// <param name="action">The action to execute.</param>
         /// <param name="canExecute">A function returning whether the command is executable or not.</param>
         /// <returns>The command instance.</returns>
         public static INotifyCommand CreateSyncParam(Action<object?> action, Func<object?, bool> canExecute)
         {
             return new CommandImplementation(action, canExecute);
         }

         /// <summary>
         /// Creates a simple <see cref="ICommand"/> implementation that executes the given <paramref name="action"/> on the UI thread, always passing the parameter opaquely.
         /// </summary>
         /// <param name="action">The action to execute.</param>
         /// <returns>The command instance.</returns>
         public static INotifyCommand CreateSyncParam<T>(Action<T?> action)
         {
             // CanExecute is always true here, even when the parameter cannot be turned into T. In
             // that case Execute silently does nothing.
             return CreateSyncParam(param =>
             {
                 if (TryDowncast(param, out T? v))
                 {
                     action(v);
                 }
             }, _ => true);
         }
         
         /// <summary>
         /// Creates a simple <see cref="ICommand"/> implementation that executes the given <paramref name="action"/> on the UI thread, always passing the parameter opaquely, and uses the given <paramref name="canExecute"/> method to determine whether it's executable.
         /// </summary>
         /// <param name="action">The action to execute.</param>
         /// <param name="canExecute">A function returning whether the command is executable or not.</param>
         /// <returns>The command instance.</returns>
         public static INotifyCommand CreateSyncParam<T>(Action<T?> action, Func<T?, bool> canExecute)
         {
             return CreateSyncParam(param =>
             {
                 if (TryDowncast(param, out T? v))
                 {
                     action(v);
                 }
             }, param => TryDowncast(param, out T? v) && canExecute(v));
         }
         
         /// <summary>
         /// A null item always fails, so a null CommandParameter never runs the action, even when T
         /// is nullable. Reference types must already be T. Only value types get a conversion
         /// attempt.
         /// </summary>
         private static bool TryDowncast<T>(object? item, out T? value)
         {
             value = default;

             if (item == null)
             {
                 return false;
             }

             if (item is T v)
             {
                 value = v;
                 return true;
             }

             if (!typeof(T).GetTypeInfo().IsValueType)
             {
                 return false;
             }
                 
             // Lets a string parameter from XAML reach a value-type action, e.g. "5" becomes 5 for
             // T = int. Any conversion failure counts as a mismatch.
             try
             {
                 value = (T)Convert.ChangeType(item, typeof(T));
                 return true;
             }
             catch
             {
                 return false;
             }
         }

         private class CommandImplementation : INotifyCommand
         {
             private readonly Action<object?> _execute;
             private readonly Func<object?, bool> _canExecute;

             public CommandImplementation(Action<object?> execute, Func<object?, bool> canExecute)
             {
                 _execute = execute;
                 _canExecute = canExecute;
             }
             
             public bool CanExecute(object? parameter)
             {
                 return _canExecute(parameter);
             }

             public void Execute(object? parameter)
             {
                 _execute(parameter);
             }

             public event EventHandler? CanExecuteChanged;
             
             public void RaiseCanExecuteChanged()
             {
                 CanExecuteChanged?.Invoke(this, EventArgs.Empty);
             }
         }
     }
 }
