/*
 * Checks RegistryHelper.ReadKeyValue against a throwaway key under HKEY_LOCAL_MACHINE. It returns
 * the stored string, and an empty string when either the value or the whole key is absent.
 */
using System;
using Microsoft.Win32;
using Patch.Helpers;
using Xunit;

namespace Patch.Tests
{
    public class RegistryHelperTests : TempFolderTest
    {
        [Fact]
        public void ReadKeyValueGivesTheValueOrEmptyForAMissingKeyOrValue()
        {
            // A fresh GUID in "N" form, 32 hex digits, keeps each run's key from colliding with a
            // previous one.
            string keyPath = @"SOFTWARE\PatchTests." + Guid.NewGuid().ToString("N");
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyPath))
                {
                    key.SetValue("DisplayVersion", "7.8.2.10540");
                }

                Assert.Equal("7.8.2.10540", RegistryHelper.ReadKeyValue(keyPath, "DisplayVersion"));
                Assert.Equal("", RegistryHelper.ReadKeyValue(keyPath, "InstallLocation"));
                Assert.Equal("", RegistryHelper.ReadKeyValue(keyPath + @"\Missing", "DisplayVersion"));
            }
            finally
            {
                // Passing false means cleanup does not throw when the key was never created.
                Registry.LocalMachine.DeleteSubKeyTree(keyPath, false);
            }
        }
    }
}
