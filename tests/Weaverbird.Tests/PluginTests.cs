using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RhinoHost;
using RMA.UI;
using Weaverbird.Experience;
using Xunit;

namespace Weaverbird.Tests
{
    // The tests below change where the per-user folders are for the whole process, so they run apart from the others.
    [CollectionDefinition("Per-user folders", DisableParallelization = true)]
    public class PerUserFoldersCollection
    {
    }

    // 002 on the stand-in of the old SDK, loaded by the host's part (stubs/RhinoHost) as a new user would: the
    // per-user folders (settings under XDG_DATA_HOME, the writable folder under XDG_CONFIG_HOME) start empty.
    [Collection("Per-user folders")]
    public class PluginTests
    {
        [Fact]
        public void FirstLoadRunsTheFirstRunOnce_NextLoadDoesNot()
        {
            string config = RegistratorTests.NewTempFolder(), data = RegistratorTests.NewTempFolder();

            LoadReport first = LoadInNewHost(config, data);

            Assert.Equal(1, first.LoadResult);
            Assert.Contains("Welcome to the new Weaverbird", first.CommandLine);
            string settings = Directory.GetFiles(data, "user.config", SearchOption.AllDirectories).Single();
            Assert.Equal(first.CoreVersion, XDocument.Load(settings).Descendants("setting")
                .Single(e => (string)e.Attribute("name") == "LastExecutionVersion").Element("value").Value);
            string toolbar = Path.Combine(config, "Weaverbird", "Weaverbird.tb");
            Assert.Equal(first.WritableToolbarPath, toolbar);
            Assert.Equal(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Weaverbird.Toolbar.Original.tb")), File.ReadAllText(toolbar));
            Assert.True(first.DefaultToolbarVisible);

            LoadReport next = LoadInNewHost(config, data);

            Assert.Equal(1, next.LoadResult);
            Assert.DoesNotContain("Welcome", next.CommandLine);
            Assert.False(next.DefaultToolbarVisible);
        }

        // 001 looks for the plug-in in the host's registry records, the user's before the machine's. Mono keeps the
        // user's records under HOME, which it reads once at start, so the lookup runs in a process of its own (Mono's C#
        // shell) with HOME and MONO_REGISTRY_PATH in a temporary folder.
        [Theory]
        [InlineData(true, "InstalledForUser {0}/user/Weaverbird.rhp")]
        [InlineData(false, "InstalledForMachine {0}/machine/Weaverbird.rhp")]
        public void ComponentsFindThePlugInForTheUserFirst(bool forUser, string found)
        {
            string temp = RegistratorTests.NewTempFolder(), key = "software/mcneel/rhinoceros/4.0/4.0/plug-ins/ca11e6ca-6160-4322-b4d7-e5019c002ad9/plugin";
            AddRecord(temp + "/LocalMachine/software/mcneel/rhinoceros/4.0", "MostRecent", "4.0");
            AddRecord(temp + "/LocalMachine/" + key, "FileName", temp + "/machine/Weaverbird.rhp");
            if (forUser)
                AddRecord(temp + "/home/.mono/registry/CurrentUser/" + key, "FileName", temp + "/user/Weaverbird.rhp");
            File.WriteAllText(temp + "/find.cs", "using System.Reflection;\nvar a = new object[] { \"Weaverbird\", null }; Console.Write(typeof(WeaverbirdBeakCommon.AWbComponent)" +
                ".Assembly.GetType(\"WeaverbirdLoader\").GetMethod(\"FindPlugin\", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, a) + \" \" + a[1]);");
            var info = new ProcessStartInfo("csharp", "-r:\"" + AppDomain.CurrentDomain.BaseDirectory + "/WeaverbirdBeakCommon.dll\" \"" + temp + "/find.cs\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["HOME"] = temp + "/home";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = temp;
            string output;
            using (Process p = Process.Start(info))
            {
                output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
            }
            Directory.Delete(temp, true);
            Assert.Equal(string.Format(found, temp), output);
        }

        // One value in Mono's registry file format; a FileName value also gets its (empty) file.
        private static void AddRecord(string folder, string name, string value)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(folder + "/values.xml", "<values><value name=\"" + name + "\" type=\"string\">" + value + "</value></values>");
            if (name == "FileName")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(value));
                File.WriteAllText(value, "");
            }
        }

        // What one load of the plug-in in a fresh host showed.
        [Serializable]
        public sealed class LoadReport
        {
            public int LoadResult;
            public string CommandLine;
            public string CoreVersion;
            public string WritableToolbarPath;
            public bool DefaultToolbarVisible;
        }

        // Runs in a host of its own: a new application domain, as a new start of the host has its own settings,
        // application and toolbars.
        public sealed class HostDomain : MarshalByRefObject
        {
            public LoadReport Load()
            {
                PlugInHost host = PlugInHost.Load();
                var report = new LoadReport
                {
                    LoadResult = host.LoadResult,
                    CommandLine = host.TakeCommandLine(),
                    CoreVersion = WbSystemProperties.WbVersion.ToString(),
                    WritableToolbarPath = Path.Combine(WbSystemProperties.FolderWritable, "Weaverbird.tb"),
                };
                MRhinoUiToolBarCollection collection = MRhinoUiToolBarManager.Collection(report.WritableToolbarPath, false);
                report.DefaultToolbarVisible = collection != null && collection.ToolBar(collection.FindToolBar("Default")).IsToolBarVisible();
                host.Unload();
                return report;
            }
        }

        private static LoadReport LoadInNewHost(string config, string data)
        {
            string oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            string oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            AppDomain domain = AppDomain.CreateDomain("host", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var host = (HostDomain)domain.CreateInstanceAndUnwrap(typeof(HostDomain).Assembly.FullName, typeof(HostDomain).FullName);
                return host.Load();
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
            }
        }
    }
}
