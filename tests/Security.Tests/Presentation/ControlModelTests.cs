using System.Collections.Generic;
using TalteNix.Presentation.Behaviors;
using TalteNix.Presentation.Controls.Lookup;
using Xunit;

namespace Security.Tests.Presentation
{
    // The pieces of 004's controls that touch no WPF type at run time.
    public class ControlModelTests
    {
        [Fact]
        public void SelectorCommitsSelectionUnlessVetoed()
        {
            var selector = new SelectorViewModel<string>(new[] { "a", "b" });
            var changed = new List<string>();
            var raised = new List<string>();
            selector.SelectedItemChanged += changed.Add;
            selector.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            selector.SelectedItem = "a";
            Assert.Equal("a", selector.SelectedItem);
            Assert.Equal(new[] { "a" }, changed);
            Assert.Contains("SelectedItem", raised);

            // A changing handler that answers false keeps the old item and raises nothing.
            selector.SelectedItemChanging += (oldItem, newItem) => newItem != "b";
            selector.SelectedItem = "b";
            Assert.Equal("a", selector.SelectedItem);
            Assert.Equal(new[] { "a" }, changed);
        }

        [Fact]
        public void SwitchCaseMatchesAfterConvertingToTheTargetType()
        {
            Assert.True(new DataStateSwitchCase { Value = "3" }.IsValid(3));
            Assert.True(new DataStateSwitchCase { Value = "True" }.IsValid(true));
            Assert.True(new DataStateSwitchCase { Value = "Friday" }.IsValid(System.DayOfWeek.Friday));
            Assert.False(new DataStateSwitchCase { Value = "4" }.IsValid(3));

            // A null on one side matches only a null on the other.
            Assert.True(new DataStateSwitchCase().IsValid(null));
            Assert.False(new DataStateSwitchCase { Value = "x" }.IsValid(null));
            Assert.False(new DataStateSwitchCase().IsValid(3));
        }
    }
}
