/*
 * Reads and writes INI files through the kernel32 profile-string functions. GetValue and SetValue
 * handle single keys. ReadSections and ReadKeys, which GetSections and GetKeys also reach, list
 * names by calling the same function with a null section or key and splitting the null-separated
 * result. The imports declare no CharSet, so they bind to the ANSI variants, and the byte buffers
 * are decoded with Encoding.Default to match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Patch.Helpers
{
    /// <summary>  
    /// 操作INI文件的类  
    /// </summary>  
    public static class IniHelper
    {
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32")]
        private static extern uint GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        static extern uint GetPrivateProfileStringA(string section, string key, string def, Byte[] retVal, int size, string filePath);

        public static string GetValue(string Section, string Key, string defaultText, string iniFilePath)
        {
            if (File.Exists(iniFilePath))
            {
                // Values longer than 1023 characters are cut short to fit this buffer, because the
                // API truncates instead of failing.
                StringBuilder stringBuilder = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, defaultText, stringBuilder, 1024, iniFilePath);
                return stringBuilder.ToString();
            }
            // A missing file returns the caller's default without calling the API.
            return defaultText;
        }

        public static bool SetValue(string Section, string Key, string Value, string iniFilePath)
        {
            string directoryName = Path.GetDirectoryName(iniFilePath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            if (!File.Exists(iniFilePath))
            {
                File.Create(iniFilePath).Close();
            }
            int result = WritePrivateProfileString(Section, Key, Value, iniFilePath);
            if (result == 0)
            {
                return false;
            }
            return true;
        }

        public static List<string> GetSections(string filePath)
        {
            return ReadSections(filePath);
        }

        public static List<string> GetKeys(string SectionName, string filePath)
        {
            return ReadKeys(SectionName, filePath);
        }

        public static List<string> ReadSections(string iniFilename)
        {
            List<string> result = new List<string>();

            Byte[] buf = new Byte[65536];
            // With a null section, the buffer holds every section name, each ending in a zero
            // byte; the returned length counts these but not the final extra zero.
            uint len = GetPrivateProfileStringA(null, null, null, buf, buf.Length, iniFilename);
            int j = 0;
            for (int i = 0; i < len; i++)
                if (buf[i] == 0)
                {
                    // For example, the bytes ab, zero, cd, zero with length 6 have zeros at
                    // indexes 2 and 5, which gives ab and cd.
                    result.Add(Encoding.Default.GetString(buf, j, i - j));
                    j = i + 1;
                }
            return result;
        }

        public static List<string> ReadKeys(string sectionName, string iniFilename)
        {
            List<string> result = new List<string>();
            Byte[] buf = new Byte[65536];
            // A null key lists every key name in the section, which is then split the same way as
            // in ReadSections.
            uint len = GetPrivateProfileStringA(sectionName, null, null, buf, buf.Length, iniFilename);
            int j = 0;
            for (int i = 0; i < len; i++)
                if (buf[i] == 0)
                {
                    result.Add(Encoding.Default.GetString(buf, j, i - j));
                    j = i + 1;
                }
            return result;
        }
    }
}
