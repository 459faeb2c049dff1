/*
 * Finds and loads the Weaverbird plugin and its core library at run time. EnsureAssemblyResolver
 * hooks ResolveAssembly onto the AppDomain, and when a Weaverbird or Weaverbird.Core load fails,
 * LocatePlugin runs FindPlugin. FindPlugin checks Rhino user and machine registrations, the saved
 * settings path and a default folder, and LocatePlugin prompts for the file if none is found.
 * Paths from the prompt, settings or folder are saved back through RecordPluginPath, and the
 * handler removes itself after a successful load. Separate helpers compare assembly versions and
 * attempt usage registration once.
 */
using Weaverbird;using Weaverbird.Experience;using Rhino;using System;using System.Collections.Generic;using System.Configuration;using System.IO;using System.Reflection;using System.Windows.Forms;

internal enum WeaverbirdLocation{NotFound,InstalledForUser,InstalledForMachine,Recorded,LocalFolder,SettingsPath}
internal sealed class WeaverbirdLoader
{private static volatile bool inCriticalSection=false;
/// <summary>
/// Cleared in a finally block, so registration is attempted at most once per AppDomain even if it
/// throws.
/// </summary>
private static volatile bool registrationPending = true;
private static object syncRoot = new object();
private static bool resolverAttached;
/// <summary>
/// Always returns true. The lock and flag stop the handler being added twice, but the flag stays
/// true after ResolveAssembly detaches itself, so a later call does not reattach it.
/// </summary>
public static bool EnsureAssemblyResolver()
{
lock (syncRoot)
{
if (!resolverAttached) {
AppDomain.CurrentDomain.AssemblyResolve += (ResolveEventHandler)ResolveAssembly;
resolverAttached = true;
}
}
return true;
}
public static void RegisterApplication()
{
if (registrationPending) {
try {
// Errors are swallowed, so a failed registration does not stop the caller.
try { WbApplication.RegisterUsingApplication(Rhino.ApplicationSettings.AppearanceSettings.LanguageIdentifier.ToString(), RhinoApp.InstallationType.ToString(), "Grasshopper" + Grasshopper.Versioning.VersionString, RhinoApp.ExeVersion + "SR" + RhinoApp.ExeServiceRelease); } catch {}
} finally {
registrationPending = false;
}
}
}
public static bool IsCoreVersionMismatch()
{
AssemblyName assemblyName1 = Assembly.GetAssembly(typeof(WbStatic)).GetName();
AssemblyName assemblyName2 = Assembly.GetAssembly(typeof(WeaverbirdBeakCommon.AWbComponent)).GetName();
return assemblyName1.Version < assemblyName2.Version;
}
public static string VersionMismatchMessage()
{
AssemblyName assemblyName1 = Assembly.GetAssembly(typeof(WbStatic)).GetName();
AssemblyName assemblyName2 = Assembly.GetAssembly(typeof(WeaverbirdBeakCommon.AWbComponent)).GetName();
return "Expecting Weaverbird.Core at least in version " + assemblyName2.Version.ToString(4) + ", but found " + assemblyName1.Version.ToString(4);
}
/// <summary>
/// Uses the folder two levels above this assembly's file when it holds Weaverbird.rhp, otherwise
/// the Weaverbird folder under 32-bit Program Files.
/// </summary>
static string DefaultPluginFolder {get { var imp = Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
if (File.Exists(Path.Combine(imp, "Weaverbird.rhp"))) return imp; // local
return Path.Combine(ProgramFilesX86Folder, "Weaverbird");
}}
/// <summary>
/// A 32-bit process outside WOW64 lacks PROCESSOR_ARCHITEW6432, so plain Program Files is already
/// the x86 folder.
/// </summary>
static string ProgramFilesX86Folder {get {
// http://msdn.microsoft.com/en-us/library/9b37ay5e(v=vs.110).aspx
return IntPtr.Size != 8 && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")) ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : Environment.GetEnvironmentVariable("ProgramFiles(x86)");
}}
private static string GetCoreAssemblyPath(string pluginPath)
{
// Null from a failed search passes through; the core library is expected beside the plugin file.
if (pluginPath == null) return null;
return Path.Combine(Path.GetDirectoryName(pluginPath), "Weaverbird.Core.dll");
}
private static WeaverbirdLocation FindPlugin(string pluginName, out string pluginPath)
{
// Checked in order: user registration, machine registration, saved settings path, default folder;
// the first existing file wins.
if (RhinoEnvironment.TryGetPluginFileNameByName(pluginName, true, out pluginPath) && File.Exists(pluginPath)) return WeaverbirdLocation.InstalledForUser;
if (RhinoEnvironment.TryGetPluginFileNameByName(pluginName, false, out pluginPath) && File.Exists(pluginPath)) return WeaverbirdLocation.InstalledForMachine;
if (!string.IsNullOrEmpty(pluginPath = WeaverbirdBeakCommon.Properties.Settings.Default.WeaverPath) && File.Exists(pluginPath)) return WeaverbirdLocation.SettingsPath;
if (File.Exists(Path.Combine(DefaultPluginFolder, pluginName + @".rhp")))
{
pluginPath = Path.Combine(DefaultPluginFolder, pluginName + @".rhp");
return WeaverbirdLocation.LocalFolder;
}
pluginPath = null;
return WeaverbirdLocation.NotFound;
}
// Possible asking user to place the plugin locally
private static string LocatePlugin(string requestedName)
{
// Drops everything from the first comma, e.g. "Weaverbird, Culture=neutral" gives "Weaverbird".
var assemblyname = requestedName.IndexOf(',') > 0 ? requestedName.Substring(0, requestedName.IndexOf(',')) : requestedName;
if (assemblyname != "Weaverbird") return null;
string dest;
WeaverbirdLocation searchResult;
try
{
searchResult = FindPlugin(assemblyname, out dest);
switch (searchResult)
{
case WeaverbirdLocation.NotFound:
// Prompts until a file is picked; the user may otherwise retry or give up.
while (!RhinoEnvironment.PromptForPluginFile(assemblyname, out dest))
{
if (!inCriticalSection) return null;
if (MessageBox.Show("Grasshopper entered this command in a critical section - you must help resolve it, otherwise Rhino will stop working!\nIf you cannot find Weaverbird.rhp, then download it from www.plugin-site.example/weaverbird.\nYou have all time to answer this question.", "Critical section entered", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) != DialogResult.Retry) return null;
}
// The prompted path is saved so later searches find it through settings.
RecordPluginPath(assemblyname, dest);
return dest;
case WeaverbirdLocation.InstalledForUser:
case WeaverbirdLocation.InstalledForMachine:
// Registered plugins need no recording, so only the handler is removed.
AppDomain.CurrentDomain.AssemblyResolve -= (ResolveEventHandler)ResolveAssembly;
return dest;
case WeaverbirdLocation.Recorded:
case WeaverbirdLocation.LocalFolder:
case WeaverbirdLocation.SettingsPath:
RecordPluginPath(assemblyname, dest);
AppDomain.CurrentDomain.AssemblyResolve -= (ResolveEventHandler)ResolveAssembly;
return dest;
default:
AppDomain.CurrentDomain.AssemblyResolve -= (ResolveEventHandler)ResolveAssembly;
return null;
}
}
catch (Exception exception1)
{
// The error is shown and null returned, so the runtime load fails as usual.
MessageBox.Show(exception1.Message + "\n\n" + exception1.StackTrace);
return null;
}
}
private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
{
var fileName = args.Name.IndexOf(',') > 0 ? args.Name.Substring(0, args.Name.IndexOf(',')) : args.Name;
string loc= null;
if (fileName == "Weaverbird") loc = LocatePlugin("Weaverbird");
else if (fileName == "Weaverbird.Core") loc = GetCoreAssemblyPath(LocatePlugin("Weaverbird"));
if (loc != null)
{
Assembly assembly = Assembly.LoadFrom(loc);
AppDomain.CurrentDomain.AssemblyResolve -= (ResolveEventHandler)ResolveAssembly;
return assembly;
}
// Null tells the runtime this handler cannot supply the assembly.
return null;
}
static void RecordPluginPath(string pluginName, string pluginPath)
{
// A settings save failure is ignored. Machine registration is tried first, then current-user
// registration, and an error is shown only if both fail.
try { WeaverbirdBeakCommon.Properties.Settings.Default.WeaverPath = pluginPath; WeaverbirdBeakCommon.Properties.Settings.Default.Save(); } catch {}
try { RhinoEnvironment.RegisterPluginForLocalMachine(pluginName, pluginPath); }
catch { try { RhinoEnvironment.RegisterPluginForCurrentUser(pluginName, pluginPath); } catch(Exception e) { MessageBox.Show(string.Format("Local machine record error: {0}\n{1}", e.GetBaseException().GetType().FullName, e.GetBaseException().Message)); } }
return;
}
}
