/*
 * Adds or removes a Weaverbird plug-in entry for 64-bit Rhino 5 under the LocalMachine registry
 * hive, and returns a GrasshopperLinkStatus value as the process exit code. Main lowercases the
 * joined arguments and passes them to DoRhino5Stuff. That method either deletes the key tree or
 * calls AddRegistration, which writes the plug-in's name and its file path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using GhRegistrator;

namespace Weaverbird.Rh564.Registrator
{
    class Program
    {
        const string WbId = "ca11e6ca-6160-4322-b4d7-e5019c002ad9";
        [STAThread]
        static public int Main(string[] args)
        {
            try
            {
                // Lowercasing makes matching case-insensitive, so "/REG" becomes "/reg" and
                // matches.
                var joined = string.Join(" ", args).ToLowerInvariant();

                return DoRhino5Stuff(joined);
            }
            catch
            {
                // Any exception, such as lacking rights to write the LocalMachine hive, yields
                // Failure rather than Ok.
                return (int)GrasshopperLinkStatus.Failure;
            }
        }

        static private int DoRhino5Stuff(string args)
        {
            string wbkey = String.Format(@"Software\McNeel\Rhinoceros\5.0x64\Plug-ins\{0}", WbId);

            // This is a substring test, so "-delete" matches. It runs before the "reg" test, so
            // arguments holding both delete the key.
            if (args.IndexOf("del") != -1)
            {
                using (RegistryKey HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // With false, a missing key throws nothing, so UnLinked is still returned.
                    HKLM.DeleteSubKeyTree(wbkey, false);
                }
                return (int)GrasshopperLinkStatus.UnLinked;// 3;
            }

            if (args.IndexOf("reg") != -1)
            {
                return AddRegistration(wbkey);
            }
            else
            {
                // With no recognised argument, registration still proceeds once the message box is
                // closed.
                MessageBox.Show("Close all instances of Rhino and open one to have Weaverbird commands.", "Weaverbird registration");
                return AddRegistration(wbkey);
            }
        }

        private static int AddRegistration(string wbkey)
        {
            using (RegistryKey HKLM = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                // CreateSubKey opens the key if it already exists, so running again overwrites
                // both values.
                var wbidkey = HKLM.CreateSubKey(wbkey);
                wbidkey.SetValue("Name", "Weaverbird");
                string uriCodeBase = Assembly.GetAssembly(typeof(Program)).CodeBase;
                // CodeBase is a file URI. LocalPath turns it into a filesystem path, so
                // Weaverbird.rhp is expected in the same folder as this executable.
                string path = new Uri(uriCodeBase).LocalPath;
                string dir = Path.GetDirectoryName(path);
                string called_in = Path.Combine(dir, @"Weaverbird.rhp");
                wbidkey.SetValue("FileName", called_in);
            }
            return (int)GrasshopperLinkStatus.Linked;// 2;
        }
    }
}
