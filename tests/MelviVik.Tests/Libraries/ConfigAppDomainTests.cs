/*
 * Tests ConfigAppDomain, which keeps settings as named data slots of the current AppDomain: reads
 * with defaults, initialisation of the product settings, help address lookup and opening help.
 * Each test uses a key made unique per instance. Dispose clears every key the tests may have set,
 * so that ApplicationDataTests, in the same xUnit collection and therefore never run alongside,
 * starts from empty slots.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ac.ProgressBar;
using Ac.Products;
using MelviVik.Utilities.AppDomainUtils;
using Xunit;

namespace MelviVik.Tests.Libraries
{
    [Collection("AppDomain")]
    public class ConfigAppDomainTests : IDisposable
    {
        private readonly string _key = "MelviVik.Tests." + Guid.NewGuid().ToString("N");

        public void Dispose()
        {
            foreach (var key in new[] { _key, "ApplicationData_ProductD43", "ApplicationData_SubProductD43",
                         "PelreLiaRevitBidExtentionsD43.HelpURL", "PelreLiaRevitBidExtentionsD43.LocalizationLanguage",
                         "PelreLiaRevitBidExtentionsD43.ComponentDisplayName", _key + "HelpUrl" })
                ConfigAppDomain.SetValue(key, null);
        }

        [Fact]
        public void GetValue_GivesTheValueKeptInTheAppDomain_ElseTheDefault()
        {
            // An unset key yields the default.
            Assert.Equal("default", ConfigAppDomain.GetValue(_key, "default"));

            ConfigAppDomain.SetValue(_key, "kept");
            // SetValue writes straight into the AppDomain data slot.
            Assert.Equal("kept", AppDomain.CurrentDomain.GetData(_key));
            Assert.Equal("kept", ConfigAppDomain.GetValue(_key, "default"));

            AppDomain.CurrentDomain.SetData(_key, 5);
            // Non-string data comes back as its string form.
            Assert.Equal("5", ConfigAppDomain.GetValue(_key, "default"));

            ConfigAppDomain.SetValue(_key, null);
            // Setting null clears the slot, so the default returns.
            Assert.Equal("default", ConfigAppDomain.GetValue(_key, "default"));
        }

        [Fact]
        public void InitAppDomain_StoresTheSettings_ClearsTheActiveFunction_AndHidesCancel()
        {
            ConfigAppDomain.SetActiveFunction("PlaceSpace");
            // The progress is started before the init so that the init's effect on an open
            // progress can be checked afterwards.
            Progress.Show("title", 3, true);

            ConfigAppDomain.InitAppDomain("de", "Product", "Sub", "http://help", "Display");

            Assert.Equal("Product", ConfigAppDomain.GetValue("ApplicationData_ProductD43", ""));
            Assert.Equal("Sub", ConfigAppDomain.GetValue("ApplicationData_SubProductD43", ""));
            Assert.Equal("http://help", ConfigAppDomain.GetHelpUrl());
            Assert.Equal("Display", ConfigAppDomain.GetComponentDisplayName());
            // Init clears the active function set above.
            Assert.Equal("", ConfigAppDomain.GetActiveFunction());
            Progress.Cancel();
            // After init, a cancel request has no effect, so WasCancelled stays false.
            Assert.False(Progress.WasCancelled);
            Progress.Hide();
        }

        [Fact]
        public void GetHelpAdress_ReadsTheAddressStoredUnderTheComponentsAppGuid()
        {
            var component = new Component();
            // A component without an AppGuid parameter has no address.
            Assert.Equal("", ConfigAppDomain.GetHelpAdress(component));

            component.Parameters.Add(new ComponentParameter { Key = "AppGuid", Value = _key });
            // The AppGuid alone is not enough; an address must also be stored under that guid plus
            // "HelpUrl".
            Assert.Equal("", ConfigAppDomain.GetHelpAdress(component));

            ConfigAppDomain.SetValue(_key + "HelpUrl", "http://help/app");
            Assert.Equal("http://help/app", ConfigAppDomain.GetHelpAdress(component));
        }

        [Fact]
        public void ShowHelp_OpensTheStoredAddress_AndSwallowsABadOne()
        {
            // The system's handler runs an executable file; this one leaves a mark.
            var folder = Path.Combine(Path.GetTempPath(), _key);
            Directory.CreateDirectory(folder);
            var script = Path.Combine(folder, "help.sh");
            var mark = Path.Combine(folder, "opened");
            // The script only creates the mark file, so the file's existence proves that ShowHelp
            // launched the stored address.
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + mark + "'\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            try
            {
                ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD43.HelpURL", script);
                ConfigAppDomain.ShowHelp();
                // Launching is asynchronous, so the test polls up to 100 times at 100 ms, about 10
                // seconds.
                for (var i = 0; i < 100 && !File.Exists(mark); i++) Thread.Sleep(100);
                Assert.True(File.Exists(mark));

                ConfigAppDomain.SetValue("PelreLiaRevitBidExtentionsD43.HelpURL", Path.Combine(folder, "missing"));
                // A missing target must not throw out of ShowHelp.
                ConfigAppDomain.ShowHelp();
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
