using System;
using System.Collections.Generic;
using Material.Icons;

namespace TalteNix.Wpf.Light.Controls
{
    /// <summary>
    /// Builds the path data of every PackIconKind from the Material Design icon of the same name.
    /// </summary>
    public static class PackIconDataFactory
    {
        public static IDictionary<PackIconKind, string> Create()
        {
            var data = new Dictionary<PackIconKind, string>();
            foreach (PackIconKind kind in Enum.GetValues<PackIconKind>())
            {
                data[kind] = MaterialIconDataProvider.GetData(Enum.Parse<MaterialIconKind>(kind.ToString()));
            }
            return data;
        }
    }
}
