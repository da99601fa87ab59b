/*
 * Keeps one open package per full file path so repeated requests share it, and reopens a read-only
 * package when write access is later asked for. Paths are normalised with Path.GetFullPath before
 * lookup, so relative and absolute spellings of one file hit the same entry, and FlushAll flushes
 * every writable package.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.IO;

namespace AlviVik.XAMLUtilities
{
    public static class PackagePool
    {
        public static readonly string PackageExtension = ".package";

        private static Dictionary<string, Package> packages = new Dictionary<string, Package>();

        public static string GetPackagePath(string name)
        {
            // "data/foo.xml" becomes "data/foo.package".
            return Path.ChangeExtension(name, PackageExtension);
        }

        public static bool PathIsPackage(string name)
        {
            return Path.GetExtension(name).Equals(PackageExtension, StringComparison.InvariantCultureIgnoreCase);
        }

        public static Package GetPackage(string name, FileAccess fileAccess)
        {
            name = Path.GetFullPath(name);

            Package package;
            // A cached read-only package is closed and replaced when Write or ReadWrite is
            // requested; a writable one is returned as is for any request, including Read.
            if (!packages.TryGetValue(name, out package) ||
                (fileAccess != FileAccess.Read && package.FileOpenAccess == FileAccess.Read))
            {
                if (package != null) package.Close();
                return OpenPackage(name, fileAccess);
            }
            else
            {
                return package;
            }
        }

        private static Package OpenPackage(string name, FileAccess fileAccess)
        {
            FileMode fileAction = FileMode.OpenOrCreate;
            if (fileAccess == FileAccess.Read)
            {
                fileAction = FileMode.Open;
                // A missing file opened for reading returns null and caches nothing, so callers
                // must check for null.
                if (!File.Exists(name)) return null;
            }
            
            var package = Package.Open(name, fileAction, fileAccess);
            packages[name] = package;
            return package;
        }

        public static void FlushAll()
        {
            foreach (var package in packages.Values)
            {
                // Read-only packages are skipped.
                if (package.FileOpenAccess != FileAccess.Read) package.Flush();
            }
        }
    }
}
