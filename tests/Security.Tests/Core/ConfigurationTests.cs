using System;
using System.IO;
using TalteNix.Core.Configuration;
using Xunit;

namespace Security.Tests.Core
{
    /// <summary>
    /// xUnit creates an instance per test, so each test gets its own folder, deleted recursively in
    /// Dispose.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("settings").FullName;

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// The file must exist with a Configuration root; the store throws on a missing file.
        /// </summary>
        private string NewStore(string name, string content = "")
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, $"<Configuration>{content}</Configuration>");
            return file;
        }

        public class Margin
        {
            public int Left { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void XmlStoreWritesReadsBackAndKeepsTheFile()
        {
            string file = NewStore("user.xml");
            var store = new XmlFileConfigurationService(file);
            store.WriteValue("Display/Grid", "Spacing", 2.5);
            store.WriteValueArray("Display/Recent", "File", new[] { "a.xml", "b.xml" });
            store.WriteClass("Display/Margin", new Margin { Left = 4, Name = "wide" });

            // A new store over the same file shows the writes reached disk.
            var reopened = new XmlFileConfigurationService(file);
            Assert.Equal(2.5, reopened.ReadValue("Display/Grid", "Spacing", 0.0));
            Assert.Equal(new[] { "a.xml", "b.xml" }, reopened.ReadValueArray<string>("Display/Recent", "File"));
            Assert.Equal("wide", reopened.ReadClass<Margin>("Display/Margin").Name);
            // GetPaths returns keyed paths that name the attribute value, in a form WriteValue and
            // ReadValue accept.
            Assert.Equal(new[] { "Display/Grid[@Spacing='2.5']" }, reopened.GetPaths("Display/Grid", "Spacing"));
        }

        [Fact]
        public void AKeyedPathWhoseValueHoldsASlashIsWrittenAndReadBack()
        {
            var store = new XmlFileConfigurationService(NewStore("user.xml", "<Recent><File Path=\"/home/ann/b.xml\"/></Recent>"));
            string found = Assert.Single(store.GetPaths("Recent/File", "Path"));
            store.WriteValue(found, "Size", 7);
            // The slashes inside the predicate are not treated as path separators. This path does
            // not exist yet and is created by the write.
            store.WriteValue("Recent/File[@Path='/home/ann/a.xml']", "Size", 12);

            Assert.Equal(12, store.ReadValue("Recent/File[@Path='/home/ann/a.xml']", "Size", 0));
            Assert.Equal(7, store.ReadValue("Recent/File[@Path='/home/ann/b.xml']", "Size", 0));
        }

        [Fact]
        public void MissingSettingsGiveTheDefaultOrNothing()
        {
            var store = new XmlFileConfigurationService(NewStore("empty.xml"));
            Assert.Equal(42, store.ReadValue("No/Such", "Value", 42));
            Assert.Empty(store.ReadValueArray<int>("No/Such", "Item"));
            Assert.Null(store.ReadClass<Margin>("No/Such"));
            Assert.Empty(store.GetPaths("No/Such", "Value"));
            // Deleting a missing element does nothing and does not throw.
            store.DeleteElement("No/Such");
        }

        [Fact]
        public void AMissingStoreFailsAtConstruction()
        {
            Assert.Throws<FileNotFoundException>(() => new XmlFileConfigurationService(Path.Combine(folder, "none.xml")));
            // An empty path throws ArgumentNullException, not FileNotFoundException.
            Assert.Throws<ArgumentNullException>(() => new XmlFileConfigurationService(""));
        }

        [Fact]
        public void DeletedAndReloadedSettingsAreGone()
        {
            string file = NewStore("user.xml");
            var store = new XmlFileConfigurationService(file);
            store.WriteValue("Window/Size", "Width", 800);
            store.DeleteElement("Window/Size");
            Assert.Equal(-1, store.ReadValue("Window/Size", "Width", -1));

            File.WriteAllText(file, "<Configuration><Window><Size Width=\"640\"/></Window></Configuration>");
            // Reloading rereads the file and drops the in-memory state.
            store.ReloadConfiguration();
            Assert.Equal(640, store.ReadValue("Window/Size", "Width", -1));
        }

        [Fact]
        public void UserLayerOverridesGlobalDefaultsAndTakesTheWrites()
        {
            string globalFile = NewStore("global.xml", "<Units Length=\"mm\" Angle=\"deg\"><Axis>X</Axis><Axis>Y</Axis></Units>");
            string userFile = NewStore("user.xml");
            var global = new XmlFileConfigurationService(globalFile);
            var layered = new LayeredConfigurationService(global, new XmlFileConfigurationService(userFile));

            Assert.Equal("mm", layered.ReadValue("Units", "Length", ""));
            // Writes go only to the user layer; the global store is unchanged, as the last assert
            // of this block shows.
            layered.WriteValue("Units", "Length", "ft");
            // The array write replaces the whole global array, not a merge.
            layered.WriteValueArray("Units", "Axis", new[] { "Z" });
            Assert.Equal("ft", layered.ReadValue("Units", "Length", ""));
            Assert.Equal("deg", layered.ReadValue("Units", "Angle", ""));
            Assert.Equal(new[] { "Z" }, layered.ReadValueArray<string>("Units", "Axis"));
            Assert.Equal("mm", global.ReadValue("Units", "Length", ""));

            File.WriteAllText(userFile, "<Configuration />");
            // With the user file emptied, every read falls back to the global values.
            layered.ReloadConfiguration();
            Assert.Equal("mm", layered.ReadValue("Units", "Length", ""));
            Assert.Equal(new[] { "X", "Y" }, layered.ReadValueArray<string>("Units", "Axis"));

            layered.WriteValue("Units", "Length", "m");
            // Deleting in the user layer uncovers the global value rather than removing it.
            layered.DeleteElement("Units");
            Assert.Equal("mm", layered.ReadValue("Units", "Length", ""));
        }
    }
}
