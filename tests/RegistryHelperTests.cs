using System;
using System.IO;
using Microsoft.Win32;
using Patch.Constants;
using Patch.Helpers;
using Xunit;

namespace Patch.Tests
{
    public class RegistryHelperTests
    {
        [Fact]
        public void ReadKeyValueGivesTheValueOrEmptyForAMissingKeyOrValue()
        {
            string keyPath = @"SOFTWARE\PatchTests." + Guid.NewGuid().ToString("N");
            string logFile = Path.GetTempFileName();
            string saved = Constant.LogFileLocation;
            Constant.LogFileLocation = logFile;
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
                Registry.LocalMachine.DeleteSubKeyTree(keyPath, false);
                Constant.LogFileLocation = saved;
                File.Delete(logFile);
            }
        }
    }
}
