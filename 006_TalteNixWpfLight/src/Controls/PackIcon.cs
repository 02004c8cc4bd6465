/*
 * A WPF control that shows the path data for its Kind by looking the kind up in a shared
 * dictionary and copying the result into the read-only Data property. UpdateData does the lookup
 * and runs in two places: the Kind change callback and OnApplyTemplate. The static constructor
 * points the default style key at PackIcon, so a theme style for this type supplies the template.
 */
using System;
 using System.Collections.Generic;
 using System.Windows;
 using System.Windows.Controls;
 using System.Windows.Media;
 
 namespace TalteNix.Wpf.Light.Controls
 {
     [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
     public class PackIcon : Control
     {
         /// <summary>
         /// Shared by every instance, and the factory runs at most once, on the first access to
         /// Value.
         /// </summary>
         public static readonly Lazy<IDictionary<PackIconKind, string>> PathIconData = new Lazy<IDictionary<PackIconKind, string>>(PackIconDataFactory.Create);
 
         public static readonly DependencyProperty KindProperty = DependencyProperty.Register(
             nameof(Kind), typeof(PackIconKind), typeof(PackIcon), new PropertyMetadata(PackIconKind.Abacus, KindPropertyChangedCallback));
 
         /// <summary>
         /// Only the private setter, through this key, can write Data, so outside code and bindings
         /// can only read it.
         /// </summary>
         private static readonly DependencyPropertyKey DataPropertyKey = DependencyProperty.RegisterReadOnly(nameof(Data), typeof(string), typeof(PackIcon), new PropertyMetadata(""));
 
         public static readonly DependencyProperty DataProperty = DataPropertyKey.DependencyProperty;
         
         public PackIconKind Kind
         {
             get => (PackIconKind)GetValue(KindProperty);
             set => SetValue(KindProperty, value);
         }
 
         [System.ComponentModel.TypeConverter(typeof(GeometryConverter))]
         public string Data
         {
             get => (string)GetValue(DataProperty);
             private set => SetValue(DataPropertyKey, value);
         }
 
         public override void OnApplyTemplate()
         {
             base.OnApplyTemplate();
 
             // A Kind left at its default never fires the change callback, so this call is what
             // fills Data for the default kind.
             UpdateData();
         }
 
         private void UpdateData()
         {
             string? data = null;
             // If Kind has no entry, TryGetValue leaves data null, so Data is cleared rather than
             // keeping the previous kind's string.
             PathIconData.Value?.TryGetValue(Kind, out data);
             Data = data!;
         }
 
         /// <summary>
         /// Runs on every Kind change, including before the template is applied, so Data follows
         /// Kind at once.
         /// </summary>
         private static void KindPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
         {
             ((PackIcon)dependencyObject).UpdateData();
         }
         
         static PackIcon()
         {
             DefaultStyleKeyProperty.OverrideMetadata(typeof(PackIcon), new FrameworkPropertyMetadata(typeof(PackIcon)));
         }
     }
 }
