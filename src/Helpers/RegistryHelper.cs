/*
 * Reads one value from a key under HKEY_LOCAL_MACHINE, returns it as a string and logs each
 * outcome. Any failure gives an empty string instead of an exception.
 */
using System;
using Microsoft.Win32;

namespace Patch.Helpers
{
    public class RegistryHelper
    {
        public static string ReadKeyValue(string registryPath, string readKey)
        {
            string result = "";
            try
            {
                // The key is opened for writing, which can throw when the process lacks rights;
                // the catch turns that into a logged failure.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(registryPath, true))
                {
                    if (key != null)
                    {
                        // A missing value makes GetValue return null, so ToString throws, and the
                        // read is logged as failed with an empty result.
                        result = key.GetValue(readKey).ToString();
                        PatchLog.Log(string.Format("Read registry \"{0}\" key \"{1}\" result: {2}", registryPath, readKey, result));
                    }
                    else
                    {
                        PatchLog.Log(string.Format("Read registry \"{0}\" for key \"{1}\" not exist", registryPath, readKey));
                    }
                }
            }
            catch (Exception e)
            {
                PatchLog.Log(string.Format("Read registry \"{0}\" key \"{1}\" failed: {2}", registryPath, readKey, e.Message));
            }
            return result;
        }
    }
}
