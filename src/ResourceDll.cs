/*
 * Loads dependency assemblies stored as byte arrays in the program's embedded resources when the
 * runtime cannot find them; LoadResourceDll must be called before the first such load.
 */
using System;
using System.Reflection;
using System.Resources;

namespace Patch
{
    static class ResourceDll
    {
        public static void LoadResourceDll()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }


        private static Assembly CurrentDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
        {
            // A full name like Foo.Bar, Version=1.0 becomes Foo.Bar, then Foo_Bar to match the
            // resource key; requests for resources assemblies end in _resources and return null.
            string assemblyName = args.Name.Contains(",") ? args.Name.Substring(0, args.Name.IndexOf(',')) : args.Name.Replace(".dll", "");
            assemblyName = assemblyName.Replace(".", "_");

            if (assemblyName.EndsWith("_resources"))
            {
                return null;
            }

            var nameSpace = Assembly.GetEntryAssembly().GetTypes()[0].Namespace; //get the name of EntryType

            // An assembly that is not embedded is left to the runtime's other probing.
            byte[] assemblyBytes = (byte[])new ResourceManager(nameSpace + ".Properties.Resources", Assembly.GetExecutingAssembly()).GetObject(assemblyName);
            return assemblyBytes == null ? null : Assembly.Load(assemblyBytes);

        }


    }
}
