/*
 * Checks the gettext catalogues: looking up the Contrib resource set by culture, and picking Czech
 * plural forms by count. It also checks a Chinese manager that answers zh-CN itself and leaves
 * other cultures to its base.
 */
using System;
using System.Globalization;
using System.Reflection;
using GNU.Gettext;
using Xunit;

namespace Tests
{
    public class GettextTests
    {
        // The program has the assembly of the Contrib resource sets loaded.
        static GettextTests() { Assembly.Load("TrackViewer"); }

        [Fact]
        public void FindsResourceSetOfCulture()
        {
            // The cs-CZ culture selects the Czech translation in the Contrib resource set.
            Assert.Equal("Odstranit", new GettextResourceManager("Contrib").GetString("Remove", new CultureInfo("cs-CZ")));
        }

        [Fact]
        public void PicksPluralFormByRule()
        {
            var cs = new Contrib.Contrib_cs();
            // The Czech rule gives 1 the first form, 4 the second, and both 5 and 0 the third.
            Assert.Equal(new[] { "{0} souprava", "{0} soupravy", "{0} souprav", "{0} souprav" },
                Array.ConvertAll(new long[] { 1, 4, 5, 0 }, n => cs.GetPluralString("{0} consist", "{0} consists", n)));
        }

        [Fact]
        public void ChineseCatalogAnswersZhAndHandsOthersToBase()
        {
            // The manager type is found by its assembly-qualified name and built through
            // reflection with the resource name "Contrib".
            var catalog = (GettextResourceManager)Activator.CreateInstance(Type.GetType("NORVELIN.TrackViewer.UserInterface.ChineseGettextResourceManager, TrackViewer"), "Contrib");
            var zh = new CultureInfo("zh-CN");
            Assert.Equal("选择线路", catalog.GetString("Select route", zh));
            // Czech still gets its Contrib translation through the base manager.
            Assert.Equal("Vybrat trať", catalog.GetString("Select route", new CultureInfo("cs")));
            // A string with no Chinese entry comes back as its English key.
            Assert.Equal("Remove", catalog.GetString("Remove", zh));
        }
    }
}
