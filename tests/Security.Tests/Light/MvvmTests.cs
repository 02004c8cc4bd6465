using System.Collections.Generic;
using Material.Icons;
using TalteNix.Wpf.Light.Controls;
using TalteNix.Wpf.Light.Mvvm;
using Xunit;

namespace Security.Tests.Light
{
    public class MvvmTests
    {
        private class Sizes : ViewModelBase
        {
            private double width;

            public Sizes()
            {
                // Grow adds one to Width and is enabled only while Width is below 10, so a single
                // run from 9 disables it.
                Grow = Command.CreateSync(() => Width++, () => Width < 10);
                AddPropertyDependency(nameof(Width), nameof(Area));
                // Dependencies chain, so one Width change raises Width, Area and Label in that
                // order.
                AddPropertyDependency(nameof(Area), nameof(Label));
                RecheckCommandOnPropertyChanged(Grow, nameof(Width));
            }

            public INotifyCommand Grow { get; }

            public double Width { get => width; set => SetField(ref width, value); }

            public double Area => width * width;

            public string Label => $"{Area}";
        }

        [Fact]
        public void ChangesNotifyDependentPropertiesAndCommands()
        {
            var sizes = new Sizes { Width = 9 };
            var raised = new List<string>();
            int rechecks = 0;
            sizes.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            sizes.Grow.CanExecuteChanged += (s, e) => rechecks++;

            sizes.Grow.Execute(null);
            // Width is already 10, so the test expects this set to raise no further change and no
            // recheck. That is why only one triple and one recheck are asserted.
            sizes.Width = 10;

            Assert.Equal(new[] { "Width", "Area", "Label" }, raised);
            Assert.Equal(1, rechecks);
            Assert.False(sizes.Grow.CanExecute(null));
        }

        [Fact]
        public void ParameterCommandsConvertOrSkipTheParameter()
        {
            var received = new List<int>();
            var command = Command.CreateSyncParam<int>(v => received.Add(v), v => v > 0);
            // The string "5" is converted to the int 5. Null and "five" are skipped without
            // throwing.
            command.Execute("5");
            command.Execute(null);
            command.Execute("five");
            Assert.Equal(new[] { 5 }, received);
            Assert.False(command.CanExecute(null));
            Assert.False(command.CanExecute(-1));

            object seen = "unset";
            // The untyped overload passes null straight to the action.
            Command.CreateSyncParam(p => seen = p, p => true).Execute(null);
            Assert.Null(seen);
        }

        [Fact]
        public void PackIconKindsYieldTheirIconsPathData()
        {
            string abacus = PackIconDataFactory.Create()[PackIconKind.Abacus];
            Assert.StartsWith("M", abacus);
            // The pack icon path for a kind equals Material.Icons' data for the same kind.
            Assert.Equal(MaterialIconDataProvider.GetData(MaterialIconKind.Abacus), abacus);
        }
    }
}
