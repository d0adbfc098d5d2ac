/*
 * Checks culture handling in the translated resources: reading intl under a culture with no
 * resource set of its own, and how MergedResourceManager derives BaseName from the current UI
 * culture. The first test runs its reads in a fresh AppDomain and returns the results as domain
 * data. The second test changes the thread's culture and restores it afterwards.
 */
using System;
using System.Globalization;
using System.Threading;
using Translated_Resources.Properties;
using Xunit;

namespace Tests
{
    public class StringsTests
    {
        // intl caches its ResourceManager in a static field, so this runs in an AppDomain of its own
        static void ReadUnderFrench()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
            // Results go through domain data because only serializable values cross back to the
            // test's domain, and plain strings do.
            AppDomain.CurrentDomain.SetData("text", intl.HK_SwitchDesktopDesc);
            AppDomain.CurrentDomain.SetData("title", intl.About_nview_title);
            // Read after the intl accesses; the test expects them to have switched the thread to
            // en-US.
            AppDomain.CurrentDomain.SetData("culture", Thread.CurrentThread.CurrentUICulture.Name);
        }

        [Fact]
        public void CultureWithoutItsOwnSetFallsBackToEnglish()
        {
            // Passing this domain's setup lets the new domain load the same test and resource
            // assemblies.
            AppDomain domain = AppDomain.CreateDomain("fresh", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(ReadUnderFrench);
                Assert.Equal("Switches to the chosen desktop.", domain.GetData("text"));
                Assert.Equal("About Desktop Manager", domain.GetData("title"));
                Assert.Equal("en-US", domain.GetData("culture"));
            }
            finally
            {
                // Unloaded in finally so a failed assertion doesn't leave the domain alive.
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void BaseNameTakesTheCultureExceptEnUsAndInvariant()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                // Under en-US the base name is kept as given.
                Assert.Equal("Names", new MergedResourceManager("Names", typeof(intl).Assembly).BaseName);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                // Other cultures get "." plus the culture name appended.
                Assert.Equal("Names.de-DE", new MergedResourceManager("Names", typeof(intl).Assembly).BaseName);
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
                MergedResourceManager invariant = new MergedResourceManager("Translated_Resources.Properties.intl", typeof(intl).Assembly);
                Assert.Equal("Translated_Resources.Properties.intl", invariant.BaseName);
                // Under the invariant culture the name is kept, and the English text is still
                // found.
                Assert.Equal("About Desktop Manager", invariant.GetString("About_nview_title"));
            }
            finally
            {
                // Restoring the culture keeps the change from reaching later tests on this thread.
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }
    }
}
