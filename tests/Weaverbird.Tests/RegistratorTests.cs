/*
 * Starts the registrator programs under mono as separate processes, then checks their exit codes
 * and the files they write. Each test passes environment variables that point the config,
 * program-files and registry folders at fresh temporary folders. Gh wraps Run for the Grasshopper
 * registrator, whose "status" command reports the link status as its exit code. NewTempFolder is
 * also used by PluginTests.
 */
using System;
using System.Diagnostics;
using System.IO;
using GhRegistrator;
using Xunit;

namespace Weaverbird.Tests
{
    // 005 and 006 started as a user starts them, with their folders pointed at temporary ones.
    public class RegistratorTests
    {
        internal static string NewTempFolder()
        {
            // The "N" format gives 32 hex digits without hyphens, so every call gets a new folder;
            // nothing here deletes it.
            var dir = Path.Combine(Path.GetTempPath(), "wbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static int Run(string exe, string arg, params string[] environment)
        {
            // UseShellExecute must be false for EnvironmentVariables to apply; the quotes keep an
            // exe path with spaces as one argument.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arg) { UseShellExecute = false };
            // The environment array holds name and value pairs, so Gh's four strings set two
            // variables; an odd count throws on environment[i + 1].
            for (int i = 0; i < environment.Length; i += 2) info.EnvironmentVariables[environment[i]] = environment[i + 1];
            // Waiting for exit ensures the files are written before the assertions read them.
            using (var p = Process.Start(info)) { p.WaitForExit(); return p.ExitCode; }
        }

        static string GhExe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GhRegistrator.exe");

        static string SettingsFile(string config) => Path.Combine(config, "Grasshopper", "grasshopper_kernel.xml");

        /// <summary>
        /// ProgramFiles(x86) is the install root, so the folder registered is pf/Weaverbird.
        /// </summary>
        static int Gh(string config, string programFiles, string arg) =>
            Run(GhExe, arg, "XDG_CONFIG_HOME", config, "ProgramFiles(x86)", programFiles);

        [Fact]
        public void AddThenStatusIsLinked_RemoveThenStatusIsUnlinked()
        {
            string config = NewTempFolder(), pf = NewTempFolder();
            Assert.Equal(0, Gh(config, pf, "add"));
            // Folders in the settings item are each followed by a "|".
            Assert.Contains(Path.Combine(pf, "Weaverbird") + "|", File.ReadAllText(SettingsFile(config)));
            Assert.Equal((int)GrasshopperLinkStatus.Linked, Gh(config, pf, "status"));
            Assert.Equal(0, Gh(config, pf, "remove"));
            Assert.Equal((int)GrasshopperLinkStatus.UnLinked, Gh(config, pf, "status"));
        }

        [Fact]
        public void AddTwiceKeepsOneEntry_RemoveKeepsOtherEntries()
        {
            string config = NewTempFolder(), pf = NewTempFolder();
            Directory.CreateDirectory(Path.Combine(config, "Grasshopper"));
            // The settings already list an unrelated folder and a stale Weaverbird folder.
            File.WriteAllText(SettingsFile(config),
                "<Fragment name=\"Settings\"><items count=\"1\"><item name=\"Assemblies:Folders\" type_name=\"gh_string\" type_code=\"10\">/opt/other|/old/Weaverbird|</item></items></Fragment>");
            Assert.Equal(0, Gh(config, pf, "add"));
            Assert.Equal(0, Gh(config, pf, "add"));
            string text = File.ReadAllText(SettingsFile(config));
            string entry = Path.Combine(pf, "Weaverbird") + "|";
            // Equal first and last positions mean the entry occurs at most once after two adds.
            Assert.Equal(text.IndexOf(entry), text.LastIndexOf(entry));
            // Adding replaces the stale Weaverbird folder rather than keeping it next to the new
            // one.
            Assert.DoesNotContain("/old/Weaverbird", text);
            Assert.Equal(0, Gh(config, pf, "remove"));
            // Removing keeps the unrelated folder together with its trailing bar.
            Assert.Contains(">/opt/other|<", File.ReadAllText(SettingsFile(config)));
        }

        [Theory]
        [InlineData("")]
        [InlineData("<Fragment name=\"Settings\"><items count=\"1\"><item name=\"Other\" type_name=\"gh_string\" type_code=\"10\">x</item></items></Fragment>")]
        public void SettingsFileWithoutTheFoldersItemGetsIt(string settings)
        {
            string config = NewTempFolder(), pf = NewTempFolder();
            Directory.CreateDirectory(Path.Combine(config, "Grasshopper"));
            File.WriteAllText(SettingsFile(config), settings);
            Assert.Equal(0, Gh(config, pf, "add"));
            Assert.Contains("<item name=\"Assemblies:Folders\"", File.ReadAllText(SettingsFile(config)));
        }

        [Fact]
        public void StartRemovesOldPluginFiles()
        {
            string config = NewTempFolder(), pf = NewTempFolder();
            string libraries = Path.Combine(config, "Grasshopper", "Libraries");
            Directory.CreateDirectory(libraries);
            File.WriteAllText(Path.Combine(libraries, "WeaverbirdBreak.gha"), "old");
            // A status query alone is expected to delete the old library file.
            Assert.Equal((int)GrasshopperLinkStatus.UnLinked, Gh(config, pf, "status"));
            Assert.False(File.Exists(Path.Combine(libraries, "WeaverbirdBreak.gha")));
        }

        [Fact]
        public void Rhino5RegThenDel()
        {
            string registry = NewTempFolder();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Weaverbird.Rh564.Registrator.exe");
            // The registrator writes its values under MONO_REGISTRY_PATH, so the whole registry
            // lives in the temporary folder.
            string values = Path.Combine(registry, "LocalMachine/software/mcneel/rhinoceros/5.0x64/plug-ins/ca11e6ca-6160-4322-b4d7-e5019c002ad9/values.xml");
            Assert.Equal(2, Run(exe, "reg", "MONO_REGISTRY_PATH", registry));
            string text = File.ReadAllText(values);
            Assert.Contains(">Weaverbird<", text);
            // The registered plug-in file is Weaverbird.rhp, placed beside the registrator exe.
            Assert.Contains(Path.Combine(Path.GetDirectoryName(exe), "Weaverbird.rhp"), text);
            Assert.Equal(3, Run(exe, "del", "MONO_REGISTRY_PATH", registry));
            // Deleting the registration removes the values file itself, not only its entries.
            Assert.False(File.Exists(values));
        }
    }
}
