/*
 * Two ways to look up a DependencyProperty on an object by name, returning null when nothing
 * matches.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace TalteNix.Presentation.Extensions {
  public static class DependencyObjectExtensions {
    /// <summary>
    /// Scans public and non-public static fields, inherited ones included, of DependencyProperty
    /// type and compares the registered Name, so no CLR wrapper is needed; the first match wins.
    /// </summary>
    public static DependencyProperty GetDependencyPropertyByNameByReflection(this DependencyObject containingObject, string name) {
      return containingObject.GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy | BindingFlags.NonPublic)
          .Where(f => typeof(DependencyProperty).IsAssignableFrom(f.FieldType))
          .Select(f => new { Field = f, Instance = f.GetValue(containingObject) as DependencyProperty })
          .Where(a => a.Instance.Name == name)
          .Select(a => a.Instance)
          .FirstOrDefault();
    }

    public static DependencyProperty GetDependencyPropertyByName(this DependencyObject containingObject, string name) {
      // TypeDescriptor finds the exposed property by name; for a plain CLR property FromProperty
      // returns null, so both cases end in null.
      var propertyDescriptor = TypeDescriptor.GetProperties(containingObject)[name];
      if (propertyDescriptor == null) {
        return null;
      }
      var descriptor = DependencyPropertyDescriptor.FromProperty(propertyDescriptor);
      return descriptor != null ? descriptor.DependencyProperty : null;
    }
  }
}
