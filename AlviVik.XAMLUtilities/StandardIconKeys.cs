/*
 * Resource keys for icons, each one made of this type and its own ID.
 */
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	public static class StandardIconKeys
	{
		public static ResourceKey DefaultIconKey = new ComponentResourceKey(typeof(StandardIconKeys), 0);
		public static ResourceKey EditCopyIconKey = new ComponentResourceKey(typeof(StandardIconKeys), 1);
	}
}
