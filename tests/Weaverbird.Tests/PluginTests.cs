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

    // 002 on the stand-in of the old SDK, loaded and run by the host's part (stubs/RhinoHost) as a new user would: the
    // per-user folders (settings under XDG_DATA_HOME, the writable folder under XDG_CONFIG_HOME) start empty.
    [Collection("Per-user folders")]
    public class PluginTests
    {
        [Fact]
        public void FirstLoadRunsTheFirstRunOnce_NextLoadDoesNot()
        {
            string config = NewTempFolder(), data = NewTempFolder();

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

        [Fact]
        public void CatmullClarkOnACubeReplacesItWithTwentySixVerticesAndTwentyFourQuads()
        {
            string config = NewTempFolder(), data = NewTempFolder();
            string output = Path.Combine(NewTempFolder(), "out.obj");

            string stdout;
            int exit = RunHost(config, data, out stdout, "-o", output, DataPath("cube.obj"), "wbCatmullClark");

            Assert.Equal(0, exit);
            Assert.Contains("wbCatmullClark replaced and made one mesh from one object selected.", stdout);
            string[] objects = stdout.Split('\n').Where(l => l.StartsWith("1. ") || l.StartsWith("2. ")).ToArray();
            Assert.Single(objects);
            Assert.StartsWith("1. mesh, 26 vertices, 24 faces (24 quads, 0 triangles), closed", objects[0]);
            string[] obj = File.ReadAllLines(output);
            Assert.Equal(26, obj.Count(l => l.StartsWith("v ")));
            Assert.Equal(24, obj.Count(l => l.StartsWith("f ") && l.Split(' ').Length == 5));
            Assert.Equal(24, obj.Count(l => l.StartsWith("f ")));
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

        // The host program started as a user starts it; commands pump the window system's messages, so it runs in a
        // virtual X display.
        private static int RunHost(string config, string data, out string stdout, params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RhinoHost.exe");
            var info = new ProcessStartInfo("xvfb-run", "-a mono \"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            info.EnvironmentVariables["XDG_DATA_HOME"] = data;
            using (var p = Process.Start(info))
            {
                stdout = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        private static string NewTempFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "wbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // The Data folder beside the tests, found from the output folder upwards.
        private static string DataPath(string name)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(Path.Combine(dir.FullName, "Data"), name);
                if (File.Exists(path))
                {
                    return path;
                }
            }
            throw new FileNotFoundException("Test data not found", name);
        }
    }
}
