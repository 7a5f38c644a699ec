using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using MeldaRo.ProjectConfiguration;
using MeldaRo.Tools;
using Microsoft.Win32;
using Xunit;

namespace MeldaRo.Tests.Gui
{
    // The user settings of the settings panel (MainMenuSettingsPanel): 007's UserConfiguration, kept in the registry
    // (Mono keeps it in files of its own). Each test puts back what it changed.
    public class SettingsTests
    {
        [Fact]
        public void TheChosenLanguageIsKeptForTheNextStart()
        {
            // The language dialog puts the language chosen from its list into the user settings
            // (LanguageSelectionDialog.OnSaveClick); the program writes them to the registry at its exit (App.OnExit),
            // and at its next start UserConfiguration reads them there (its constructor), whose language App takes.
            UserConfiguration settings = UserConfiguration.Instance;
            CultureInfo before = settings.CultureInfo;
            CultureInfo chosen = LanguagesViewModel.SupportedLanguages.Select(language => language.CultureInfo).First(culture => !culture.Equals(before));
            // Another test run on this machine uses the same key: one at a time, behind a lock on a file of the temp folder.
            using (FileStream registryLock = File.Open(Path.Combine(Path.GetTempPath(), "MeldaRo.Tests.Settings.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                for (DateTime deadline = DateTime.Now.AddMinutes(1); ; Thread.Sleep(100))
                {
                    try
                    {
                        registryLock.Lock(0, 1);
                        break;
                    }
                    catch (IOException) when (DateTime.Now < deadline)
                    {
                    }
                }

                // The save writes every setting: the registry is put back as the test found it, values and subkeys.
                const string Key = @"SOFTWARE\Bribelia Electric GmbH\meldaRo6\Settings";
                var found = new List<Tuple<string, string, object, RegistryValueKind>>();
                Visit(Key, (key, path) => found.AddRange(key.GetValueNames().Select(name => Tuple.Create(path, name, key.GetValue(name), key.GetValueKind(name)))));
                try
                {
                    settings.CultureInfo = chosen;
                    settings.SaveRegistry();
                    Assert.Equal(chosen, ((UserConfiguration)Activator.CreateInstance(typeof(UserConfiguration), true)).CultureInfo);

                    // A stored language that no culture has: the settings start with their lists and are saved at the exit.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
                    {
                        key.SetValue("Language", "xx-Unknown");
                    }
                    var started = (UserConfiguration)Activator.CreateInstance(typeof(UserConfiguration), true);
                    Assert.NotNull(started.RecentProjects);
                    started.SaveRegistry();
                }
                finally
                {
                    settings.CultureInfo = before;
                    Registry.CurrentUser.DeleteSubKeyTree(Key, false);
                    foreach (var value in found)
                    {
                        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(value.Item1))
                        {
                            key.SetValue(value.Item2, value.Item3, value.Item4);
                        }
                    }
                }
            }
        }

        [Fact]
        public void TheUserSettingsAreExportedAndImportedAndATamperedFileIsRefused()
        {
            // The panel's export and import buttons; the fixed station addresses of the connection header are one of the settings.
            UserConfiguration settings = UserConfiguration.Instance;
            var addresses = settings.ConfiguredStationIps.ToList();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                settings.ConfiguredStationIps.Add(new UserConfiguration.StationIp { Name = "Press", Ip = "127.0.0.1" });
                settings.Export(file);
                settings.ConfiguredStationIps.Clear();
                settings.Import(file);
                Assert.Equal("Press 127.0.0.1", string.Join(" ", settings.ConfiguredStationIps.Select(station => station.Name + " " + station.Ip).Skip(addresses.Count)));

                // A file changed after its export no longer matches its signature: it is refused and changes nothing.
                File.WriteAllText(file, File.ReadAllText(file).Replace("\"Press\"", "\"Saw\""));
                settings.ConfiguredStationIps.Clear();
                Assert.Equal(ErrorTypes.SignatureError, Assert.Throws<MeldaRoError>(() => settings.Import(file)).ErrorType);
                Assert.Empty(settings.ConfiguredStationIps);
            }
            finally
            {
                settings.ConfiguredStationIps.Clear();
                settings.ConfiguredStationIps.AddRange(addresses);
                File.Delete(file);
            }
        }

        /// <summary>Runs <paramref name="action"/> on the key and each of its subkeys.</summary>
        private static void Visit(string path, Action<RegistryKey, string> action)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key != null)
                {
                    action(key, path);
                    key.GetSubKeyNames().ToList().ForEach(name => Visit(path + "\\" + name, action));
                }
            }
        }
    }
}
