/*
 * Loads a native library by path and turns its named exports into managed delegates. The handle is
 * released either by Free, which also zeroes it, or by the finalizer. Invoke looks up the export
 * again on each call and wraps it in the given delegate type.
 */
using System;
using System.Runtime.InteropServices;

namespace Patch.Helpers
{
    public class DllInvokeHelper
    {
        private IntPtr hLib;

        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string path);
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr lib, String funcName);
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr lib);

        public DllInvokeHelper(string dllPath)
        {
            hLib = LoadLibrary(dllPath);
        }

        ~DllInvokeHelper()
        {
            FreeLibrary(hLib);
        }

        public void Free()
        {
            FreeLibrary(hLib);
            hLib = IntPtr.Zero;
        }

        public Delegate Invoke(string APIName, Type t)
        {
            IntPtr api = GetProcAddress(hLib, APIName);
            return Marshal.GetDelegateForFunctionPointer(api, t);
        }
    }
}
