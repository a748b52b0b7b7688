/*
 * Replaces product files with the patch copies while keeping what is needed to undo the change.
 * Backup moves each installed file that the patch also carries into a backup tree. Install copies
 * patch files into the freed spots, then adds the new files and folders held in the static files
 * and folders lists. Restore moves the backups back and removes what the patch added. init fills
 * the lists, either from an add.ini in the patch copies folder or by comparing the patch copies
 * with the backup folder; the lists only grow, so a second init adds to the first.
 */
using Patch.Constants;
using Patch.Helpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace Patch
{
    public class InstallFiles
    {
        /// <summary>
        /// Names of add.ini sections whose components are enabled in the product registry.
        /// </summary>
        private static List<string> sections = new List<string>();
        /// <summary>
        /// Names relative to the patch copies root; InstallAddIniFiles and InstallAddIniFolders
        /// copy each one whole, replacing any existing copy.
        /// </summary>
        private static List<string> files = new List<string>();
        private static List<string> folders = new List<string>();

        public static void init(string patchCopiesDir, string patchBackupDir)
        {
            string addIniFilePath = Path.Combine(patchCopiesDir, Constant.ComponentAddIniFile);
            // Without add.ini, new items are found by comparison with the backup folder; with it,
            // only the ini and registry decide.
            if (!File.Exists(addIniFilePath))
            {
                InitWithoutIniFiles(patchCopiesDir, patchBackupDir);
            }
            else
            {
                InitWithIniFile(addIniFilePath);
            }

        }

        private static void InitWithoutIniFiles(string patchCopiesDir, string patchBackupDir)
        {
            DirectoryInfo folder = new DirectoryInfo(patchCopiesDir);
            foreach (FileInfo file in folder.GetFiles())
            {
                // An item counts as new when the backup folder has no entry of that name, so this
                // separates new from replaced items only after Backup has moved the replaced ones
                // there; only the top level is compared.
                if (!File.Exists(Path.Combine(patchBackupDir, file.Name)))
                {
                    files.Add(file.Name);
                }
            }
            foreach (DirectoryInfo subfolder in folder.GetDirectories())
            {
                if (!Directory.Exists(Path.Combine(patchBackupDir, subfolder.Name)))
                {
                    folders.Add(subfolder.Name);
                }
            }
        }

        private static void InitWithIniFile(string addIniFilePath)
        {
            try
            {
                IniHelper.GetSections(addIniFilePath).ForEach(delegate (string section)
                {

                    string flag = "1";
                    // The NoComponentAllFlag section is always included; every other section is
                    // included only when the product registry value named after it reads exactly
                    // "1".
                    if (section != Constant.NoComponentAllFlag)
                    {
                        flag = RegistryHelper.ReadKeyValue(BuildArgument.ProductRegistry, section);
                    }


                    if (flag == "1")
                    {
                        sections.Add(section);

                        IniHelper.GetKeys(section, addIniFilePath).ForEach(delegate (string key) {
                            // Constant.FileFlag is also passed as the third argument, so a key
                            // whose value reads as FileFlag is a file and any other value makes it
                            // a folder.
                            if (IniHelper.GetValue(section, key, Constant.FileFlag, addIniFilePath) == Constant.FileFlag)
                            {
                                files.Add(key);
                            }
                            else
                            {
                                folders.Add(key);
                            }
                        });

                    }

                });


                files.ForEach(delegate (string file)
                {
                    PatchLog.Log(string.Format("New file configured in add.ini need to be installed: {0}", file));
                });

                folders.ForEach(delegate (string folder)
                {
                    PatchLog.Log(string.Format("New folder configured in add.ini need to be installed: {0}", folder));
                });

            }
            catch (Exception e)
            {
                // Any ini or registry error becomes a single exception; items added before the
                // failure stay in the lists.
                throw new Exception(string.Format("Read add.ini or product registry failed: {0}", e.Message));
            }

        }


        public static void Backup(string patchCopiesDir, string patchBackupDir, string installDir)
        {
            Directory.CreateDirectory(patchBackupDir);

            DirectoryInfo folder = new DirectoryInfo(patchCopiesDir);

            foreach (FileInfo file in folder.GetFiles())
            {

                string installFile = Path.Combine(installDir, file.Name);
                string backupFile = Path.Combine(patchBackupDir, file.Name);
                if (File.Exists(installFile))
                {
                    try
                    {
                        // Moving frees the install path, which lets InstallExistingFiles copy
                        // without overwrite, e.g. installDir\a.dll goes to backupDir\a.dll;
                        // File.Move fails if the backup file already exists, so a second Backup
                        // into the same folder throws.
                        File.Move(installFile, backupFile);
                    }
                    catch (Exception e)
                    {

                        throw new Exception(string.Format("Move the file {0} failed, error: {1}", backupFile, e.Message));
                    }


                }

            }

            foreach (DirectoryInfo subfolder in folder.GetDirectories())
            {

                string subfolderName = subfolder.Name;
                string installSubfolder = Path.Combine(installDir, subfolderName);
                string backupSubfolder = Path.Combine(patchBackupDir, subfolderName);

                // A subfolder is mirrored only when the product already has it, so a subfolder new
                // in the patch gets no backup folder; InstallExistingFiles and Restore rely on
                // that absence.
                if (Directory.Exists(installSubfolder))
                {
                    Directory.CreateDirectory(backupSubfolder);
                    Backup(subfolder.FullName, backupSubfolder, installSubfolder);

                }
            }



        }


        /// <summary>
        /// Replaced files go first, then the new files and folders, which delete and overwrite
        /// whatever they target.
        /// </summary>
        public static void Install(string patchCopiesDir, string patchBackupDir, string installDir)
        {

            InstallExistingFiles(patchCopiesDir, patchBackupDir, installDir);

            InstallAddIniFiles(patchCopiesDir, patchBackupDir, installDir);

            InstallAddIniFolders(patchCopiesDir, patchBackupDir, installDir);


        }



        private static void InstallExistingFiles(string patchCopiesDir, string patchBackupDir, string installDir)
        {
            DirectoryInfo folder = new DirectoryInfo(patchCopiesDir);
            foreach (FileInfo file in folder.GetFiles())
            {

                string backupFile = Path.Combine(patchBackupDir, file.Name);
                string patchCopiesFile = Path.Combine(patchCopiesDir, file.Name);
                string installFile = Path.Combine(installDir, file.Name);

                // Only files with a backup, meaning ones Backup moved out, are copied here; new
                // files are left to InstallAddIniFiles, and File.Copy throws if the target still
                // exists.
                if (File.Exists(backupFile))
                {
                    try
                    {
                        File.Copy(patchCopiesFile, installFile);
                    }
                    catch (Exception e)
                    {

                        throw new Exception(string.Format("Install the file {0} failed, error: {1}", installFile, e.Message));
                    }


                }

            }

            foreach (DirectoryInfo subfolder in folder.GetDirectories())
            {
                string subfolderName = subfolder.Name;
                string backupSubfolder = Path.Combine(patchBackupDir, subfolderName);
                string patchCopiesSubfolder = Path.Combine(patchCopiesDir, subfolderName);
                string installSubfolder = Path.Combine(installDir, subfolderName);

                // Recurses only into subfolders that have a backup counterpart; CreateDirectory
                // does nothing when the folder already exists.
                if (Directory.Exists(backupSubfolder))
                {
                    Directory.CreateDirectory(installSubfolder);
                    InstallExistingFiles(patchCopiesSubfolder, backupSubfolder, installSubfolder);

                }
            }

        }

        private static void InstallAddIniFiles(string patchCopiesDir, string patchBackupDir, string installDir)
        {

            files.ForEach(delegate (string file)
            {
                string backupFile = Path.Combine(patchBackupDir, file);
                string patchCopiesFile = Path.Combine(patchCopiesDir, file);
                string installFile = Path.Combine(installDir, file);

                try
                {
                    // The target is deleted first because this File.Copy call does not overwrite.
                    if (File.Exists(installFile))
                    {
                        File.Delete(installFile);
                    }
                    File.Copy(patchCopiesFile, installFile);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Install the file {0} in add.ini failed, error: {1}", installFile, e.Message));
                }

            });

        }



        public static void InstallAddIniFolders(string patchCopiesDir, string patchBackupDir, string installDir)
        {

            folders.ForEach(delegate (string folder)
            {
                string backupFolder = Path.Combine(patchBackupDir, folder);
                string patchCopiesFolder = Path.Combine(patchCopiesDir, folder);
                string installFolder = Path.Combine(installDir, folder);

                try
                {
                    // The whole existing folder is removed first so no files from an earlier copy
                    // linger beside the new ones.
                    if (Directory.Exists(installFolder))
                    {
                        Directory.Delete(installFolder, true);
                    }
                    CopyHelper.CopyDirectory(patchCopiesFolder, installFolder);
                }
                catch (Exception e)
                {
                    throw new Exception(string.Format("Install the folder {0} in add.ini failed, error: {1}", installFolder, e.Message));
                }

            });

        }


        /// <summary>
        /// Walks the patch copies tree rather than the backup tree, so every name the patch carries
        /// is handled: the installed copy is deleted and a backup, if any, is moved back, while
        /// names without a backup end up removed.
        /// </summary>
        public static void Restore(string patchCopiesDir, string patchBackupDir, string installDir)
        {
            DirectoryInfo folder = new DirectoryInfo(patchCopiesDir);
            foreach (FileInfo file in folder.GetFiles())
            {

                string backupFile = Path.Combine(patchBackupDir, file.Name);
                string installFile = Path.Combine(installDir, file.Name);

                if (File.Exists(installFile))
                {
                    File.Delete(installFile);
                }

                if (File.Exists(backupFile))
                {
                    File.Move(backupFile, installFile);
                }

            }

            foreach (DirectoryInfo subfolder in folder.GetDirectories())
            {

                string subfolderName = subfolder.Name;
                string backupSubfolder = Path.Combine(patchBackupDir, subfolderName);
                string installSubfolder = Path.Combine(installDir, subfolderName);


                // A subfolder with a backup is restored file by file, while one without a backup
                // is deleted with all its contents as something the patch added.
                if (Directory.Exists(backupSubfolder))
                {
                    Restore(subfolder.FullName, backupSubfolder, installSubfolder);
                }
                else if (Directory.Exists(installSubfolder))
                {
                    Directory.Delete(installSubfolder, true);
                }
            }

        }


    }
}
