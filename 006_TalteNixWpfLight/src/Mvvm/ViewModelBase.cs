/*
 * A base for view models that raises PropertyChanged and passes each change on to registered
 * dependents. A property name can map to other property names to announce and to commands whose
 * CanExecuteChanged must fire. SetField writes a backing field and calls OnPropertyChanged only
 * when the value really changes. OnPropertyChanged then notifies listeners, recurses into
 * dependent properties and rechecks dependent commands. The dependency maps are created on the
 * first registration, and a registration only affects changes raised after it.
 */
using System;
 using System.Collections.Generic;
 using System.ComponentModel;
 using System.Runtime.CompilerServices;
 
 namespace TalteNix.Wpf.Light.Mvvm
 {
     public class ViewModelBase : IRaisePropertyChanged
     {
         /// <summary>
         /// Maps a property to the names to re-announce when it changes.
         /// </summary>
         private readonly Lazy<Dictionary<string, HashSet<string>>> propertyDependencies = new Lazy<Dictionary<string, HashSet<string>>>();

         /// <summary>
         /// Maps a property to the commands whose CanExecute must be rechecked when it changes.
         /// </summary>
         private readonly Lazy<Dictionary<string, List<INotifyCommand>>> commandDependencies = new Lazy<Dictionary<string, List<INotifyCommand>>>();
         
         /// <summary>
         /// IsValueCreated lets OnPropertyChanged skip the lookup without creating an empty
         /// dictionary.
         /// </summary>
         private bool HasPropertyDependencies => propertyDependencies.IsValueCreated;
         
         private bool HasCommandDependencies => commandDependencies.IsValueCreated;

         private Dictionary<string, HashSet<string>> PropertyDependencies => propertyDependencies.Value;
         private Dictionary<string, List<INotifyCommand>> CommandDependencies => commandDependencies.Value;
         
         public event PropertyChangedEventHandler? PropertyChanged;
         
         protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
         {
             // Listeners hear about the original property before any dependent one.
             PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

             // A null or empty name, which WPF reads as all properties changed, is raised but no
             // dependencies are followed.
             if (string.IsNullOrEmpty(propertyName))
             {
                 return;
             }

             if (HasPropertyDependencies && PropertyDependencies.TryGetValue(propertyName!, out var dependentProperties))
             {
                 foreach (var property in dependentProperties)
                 {
                     // The recursion follows chains: with A→B and B→C, changing A raises A, B and
                     // C. Dependencies must not form a cycle such as A→B and B→A, which recurses
                     // without end.
                     OnPropertyChanged(property);
                 }
             }
             
             if (HasCommandDependencies && CommandDependencies.TryGetValue(propertyName!, out var dependentCommands))
             {
                 foreach (var command in dependentCommands)
                 {
                     // This runs after the dependent properties, and each dependent's own commands
                     // were already rechecked inside its recursive call.
                     command.RaiseCanExecuteChanged();
                 }
             }
         }

         public void RaisePropertyChanged(string propertyName)
         {
             OnPropertyChanged(propertyName);
         }

         protected void AddPropertyDependency(string originalProperty, string otherPropertyToNotify)
         {
             AddPropertyDependencies(originalProperty, new[] { otherPropertyToNotify });
         }
         
         protected void AddPropertyDependencies(string originalProperty, params string[] otherPropertiesToNotify)
         {
             // A HashSet keeps each dependent once, so registering the same pair twice still
             // raises it once.
             if (!PropertyDependencies.TryGetValue(originalProperty, out var dependantProperties))
             {
                 dependantProperties = new HashSet<string>();
                 PropertyDependencies.Add(originalProperty, dependantProperties);
             }

             foreach (var otherProperty in otherPropertiesToNotify)
             {
                 dependantProperties.Add(otherProperty);
             }
         }

         /// <summary>
         /// The inverse of AddCommandDependencies: one command, many triggers. For example, (save,
         /// "Name", "Age") adds save under both names.
         /// </summary>
         protected void RecheckCommandOnPropertyChanged(INotifyCommand command, params string[] propertiesToTriggerRecheck)
         {
             foreach (var toTriggerRecheck in propertiesToTriggerRecheck)
             {
                 AddCommandDependencies(toTriggerRecheck, command);
             }
         }

         protected void AddCommandDependencies(string originalProperty, params INotifyCommand[] commandsToRecheck)
         {
             if (!CommandDependencies.TryGetValue(originalProperty, out var dependentCommands))
             {
                 dependentCommands = new List<INotifyCommand>();
                 CommandDependencies.Add(originalProperty, dependentCommands);
             }

             foreach (var notifyCommand in commandsToRecheck)
             {
                 // The Contains check keeps each command once per property.
                 if (!dependentCommands.Contains(notifyCommand))
                 {
                     dependentCommands.Add(notifyCommand);
                 }
             }
         }

         /// <summary>
         /// CallerMemberName fills in the name when this is called from a property setter. The
         /// result says whether the value changed; setting 5 over 5 returns false and raises
         /// nothing.
         /// </summary>
         protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
         {
             // The default comparer uses reference equality for types that do not override Equals,
             // so assigning the same mutated instance raises nothing.
             if (EqualityComparer<T>.Default.Equals(field, value))
             {
                 return false;
             }
             field = value;
             OnPropertyChanged(propertyName);
             return true;
         }
     }
 }
