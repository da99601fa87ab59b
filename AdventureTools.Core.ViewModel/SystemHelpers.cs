/*
 * Returns the text between the first two double quotes of the http open command under
 * HKEY_CLASSES_ROOT, such as a quoted executable path.
 */
using Microsoft.Win32;
using System.Windows.Threading;

namespace AdventureTools.Core.ViewModel
{
	public static class SystemHelpers
	{
		public static string GetDefaultBrowserPath()
		{
			string regkey = @"http\shell\open\command";

			using (RegistryKey keyHandle = Registry.ClassesRoot.OpenSubKey(regkey, false))
			{
				return ((string)keyHandle.GetValue(null, null)).Split('"')[1];
			}
		}
	}
}
