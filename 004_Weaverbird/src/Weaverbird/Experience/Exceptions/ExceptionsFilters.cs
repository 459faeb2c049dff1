/*
 * Recognises exceptions that carry the path of a broken XML settings file, and recovers by
 * deleting that file and making two settings sections reload. IsXmlSaveException finds the path,
 * and HandleBadManualReconfiguration acts on it. Both ConfigurationErrorsException and
 * ConfigurationManager are reached by type name through reflection, not by direct type references.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Xml;

namespace Weaverbird.Experience.Exceptions
{
    public static class ExceptionsFilters
    {
        /// <summary>
        /// Returns true with the first non-empty path found. It descends into InnerException only
        /// when a matching exception has an empty path. Any other exception type, or a null
        /// exception, ends the search with false and a null path.
        /// </summary>
        public static bool IsXmlSaveException(Exception exception, out string path)
        {
            if (exception == null)
            {
                path = null;
                return false;
            }
            else
            {
                XmlException xmlException = exception as XmlException;
                if(xmlException != null)
                {
                    if (String.IsNullOrEmpty(xmlException.SourceUri))
                        return IsXmlSaveException(exception.InnerException, out path);
                    else
                    {
                        path = xmlException.SourceUri;
                        return true;
                    }
                }
                // Matched by full type name, with Filename read by reflection. If that property is
                // missing, the search stops with false instead of descending.
                if (exception.GetType().FullName == "System.Configuration.ConfigurationErrorsException")
                {
                    PropertyInfo filenameProperty = exception.GetType().GetProperty("Filename", BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty);
                    if (filenameProperty != null)
                    {
                        string p = (string)filenameProperty.GetValue(exception, null);
                        if (String.IsNullOrEmpty(p))
                            return IsXmlSaveException(exception.InnerException, out path);
                        else
                        {
                            path = p;
                            return true;
                        }
                    }
                }
            }
            path = null;
            return false;
        }
        public static bool HandleBadManualReconfiguration(Exception exception)
        {
            bool success = false;
            string filename;
            // success stays true only if a path was found and File.Delete did not throw; any
            // failure from the delete is swallowed and turns success to false.
            if (IsXmlSaveException(exception, out filename))
            {
                success = true;
                try
                {
                    File.Delete(filename);
                }
                catch
                {
                    success = false;
                }
            }
            if (success && !String.IsNullOrEmpty(filename))
            {
                success = false;
                // Builds the assembly-qualified name using the version of the assembly that
                // defines object. If the type or the method cannot be found, success ends false
                // even though the file is already gone.
                Type configManager = Type.GetType("System.Configuration.ConfigurationManager, System.Configuration, Version=" + typeof(object).Assembly.GetName().Version + ", Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
                if (configManager != null)
                {
                    MethodInfo refreshSection = configManager.GetMethod("RefreshSection", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod, null, new Type[] { typeof(string) }, null);
                    if (refreshSection != null)
                    {
                        // RefreshSection makes the next read of each named section come from disk
                        // rather than from the cached copy.
                        refreshSection.Invoke(null, new object[] { "Weaverbird.Properties.CoreSettings" });
                        refreshSection.Invoke(null, new object[] { "Weaverbird.Properties.PluginSettings" });
                        success = true;
                    }
                }
            }
            return success;
        }
    }
}
