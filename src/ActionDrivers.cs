/*
 * Handles the driver part of the patch: ExtractDrivers unzips the driver archive from the temp
 * patch folder, and InstallUpgradeDriver and InstallMiniCBFilterDriver install from the extracted
 * driver folder. Each action returns Success without doing anything when its input file is absent,
 * so the installers find their files only if extraction ran before them. Failures are logged and
 * thrown as RequireRestoreException, and the two installers also write an error code through
 * SuccessFailureHelper.
 */
using System;
using System.IO;
using System.Windows;

using Patch.Helpers;
using Patch.Enums;
using Patch.Constants;
using Patch.Exceptions;

namespace Patch
{
  public partial class Actions
  {
    public static ActionResult ExtractDrivers()
    {
      PatchLog.Log("Execute Action ExtractDrivers");

      // The path joins the temp path with '/' separators, which Windows file APIs accept.
      string driverZip = string.Format("{0}/patch/{1}", TmpFilesHelper.GetTmpFilesPath(), Constants.Constant.DriverZip);
      if (!File.Exists(driverZip))
      {
        PatchLog.Log("Skip Action ExtractDrivers: no driver file found");
        return ActionResult.Success;
      }
      try
      {
        PatchLog.Log(string.Format("Execute Action ExtractDrivers: Unzip file {0}", driverZip));
        Drivers.ExtractDriverZip(driverZip);
      }
      catch (Exception e)
      {
        string exceptionMessage = string.Format("Execute Action ExtractDrivers failed: {0} ", e.Message);
        PatchLog.Log(exceptionMessage);
        throw new RequireRestoreException(exceptionMessage);
      }
      return ActionResult.Success;
    }

    public static ActionResult InstallUpgradeDriver()
    {
      PatchLog.Log("Execute Action InstallUpgradeDriver");
      // Only the x64 DLL's presence decides whether this step runs, whatever the OS bitness passed
      // on as isWin64.
      if (!File.Exists(string.Format("{0}/patch/driver/{1}", TmpFilesHelper.GetTmpFilesPath(), DriverHelper.DRIVER_DLL_X64)))
      {
        PatchLog.Log("Skip Action InstallUpgradeDriver: no driver file ");
        return ActionResult.Success;
      }

      bool ret = false;
      try
      {
        // An empty registry Type value sets the matching "no" flag; InstallUpgradeDrivers takes
        // each driver's "exists" flag, in its own order.
        bool noAbyTrackDriver = String.IsNullOrEmpty(abyTrackDriver);
        bool noAip2Driver = String.IsNullOrEmpty(aip2Driver);
        bool noAipTrackDriver = String.IsNullOrEmpty(aipTrackDriver);
        bool noVmsDriver = String.IsNullOrEmpty(vmsDriver);

        PatchLog.Log("Execute Action InstallUpgradeDriver");
        ret = Drivers.InstallUpgradeDrivers(BuildArgument.ProductRegistry, isWin64, !noAbyTrackDriver, !noAipTrackDriver, !noAip2Driver, !noVmsDriver);
      }
      catch (Exception e)
      {
        string exceptionMessage = string.Format("Execute Action InstallUpgradeDriver failed: {0} ", e.Message);

        PatchLog.Log(exceptionMessage);
        SuccessFailureHelper.WriteResult(SuccessFailureHelper.INSTALL_UPGRADE_DRIVER_ERROR_CODE, exceptionMessage);
        throw new RequireRestoreException(exceptionMessage);
      }

      // A false result without an exception fails the same way, with the same error code, as a
      // thrown one.
      if (!ret)
      {
        string errorMessage = "Execute Action InstallUpgradeDriver failed!";

        PatchLog.Log(errorMessage);
        SuccessFailureHelper.WriteResult(SuccessFailureHelper.INSTALL_UPGRADE_DRIVER_ERROR_CODE, errorMessage);
        throw new RequireRestoreException(errorMessage);
      }
      return ActionResult.Success;
    }

    public static ActionResult InstallMiniCBFilterDriver()
    {
      PatchLog.Log("Execute Action InstallMiniCBFilterDriver");
      // miniCBFilter.driver existe
      string driverFile = string.Format("{0}/patch/driver/{1}", TmpFilesHelper.GetTmpFilesPath(), DriverHelper.MINI_CBFILTER_DRIVER_DLL);
      if (!File.Exists(driverFile))
      {
        PatchLog.Log("Skip Action InstallMiniCBFilterDriver: no driver file: " + driverFile);
        return ActionResult.Success;
      }

      try
      {
        string cbfsflt_sys = string.Format("{0}/patch/driver/CBFilter", TmpFilesHelper.GetTmpFilesPath());
        // The DLL at driverFile is loaded through GetInstance and given the CBFilter folder; any
        // nonzero return counts as a failure and is reported with its value.
        int ret = DriverHelper.GetInstance(driverFile).InstallMiniCBFSFltDriver(cbfsflt_sys);

        if (ret != 0)
        {
          string errorMessage = string.Format("Install Mini CBFSFlt Driver Failed, return error: {0}", ret);
          PatchLog.Log(errorMessage);
          SuccessFailureHelper.WriteResult(SuccessFailureHelper.INSTALL_MINI_CBFILTER_DRIVER_ERROR_CODE, errorMessage);
          // This throw is inside the try, so the catch below writes the error code a second time
          // and rethrows with its own prefix added to this message.
          throw new RequireRestoreException(errorMessage);
        }
      }
      catch (Exception e)
      {
        string exceptionMessage = string.Format("Install Mini CBFSFlt Driver Failed: {0}", e.Message);
        PatchLog.Log(exceptionMessage);
        SuccessFailureHelper.WriteResult(SuccessFailureHelper.INSTALL_MINI_CBFILTER_DRIVER_ERROR_CODE,  exceptionMessage);
        throw new RequireRestoreException(exceptionMessage);
      }
      finally
      {
        // Runs after success or failure, but not on the early skip above, which returns before the
        // try.
        DriverHelper.FreeDll();
      }
      return ActionResult.Success;
    }
  }
}
