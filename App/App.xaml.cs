using System.Windows;

namespace AdventureTools.App
{
	public partial class App : Application
	{
	}
}
