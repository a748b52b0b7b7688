/*
 * Reads the version resource details of one file at construction and exposes them through getters.
 * If the file did not exist at that time, every getter returns an empty string. Otherwise each
 * getter returns the matching FileVersionInfo field, which can be null when the resource lacks
 * that field.
 */
using System.Diagnostics;
using System.IO;

namespace Patch.Helpers
{
    public class FileVersion
    {
        /// <summary>
        /// This stays null when the path was missing, which is the case each getter checks first.
        /// </summary>
        FileVersionInfo info = null;

        public FileVersion(string filePath)
        {
            if (File.Exists(filePath))
            {
                info = FileVersionInfo.GetVersionInfo(filePath);
            }
        }

        public string GetFileVersion()
        {
            if (info == null)
            {
                return "";
            }
            return info.FileVersion;
        }

        public string GetFileName()
        {
            if (info == null)
            {
                return "";
            }
            return info.FileName;
        }

        public string GetCompanyName()
        {
            if (info == null)
            {
                return "";
            }
            return info.CompanyName;
        }

        public string GetFileDescription()
        {
            if (info == null)
            {
                return "";
            }
            return info.FileDescription;
        }

        public string GetProductName()
        {
            if (info == null)
            {
                return "";
            }
            return info.ProductName;
        }

        public string GetProductVersion()
        {
            if (info == null)
            {
                return "";
            }
            return info.ProductVersion;
        }
    }
}
