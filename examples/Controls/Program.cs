using System;
using System.Windows;

namespace Controls
{
    public static class Program
    {
        /// <summary>
        /// WPF needs an STA thread; without this attribute, constructing the window throws
        /// InvalidOperationException.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            new Application().Run(new MainWindow());
        }
    }
}
