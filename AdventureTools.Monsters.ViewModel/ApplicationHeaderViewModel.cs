/*
 * Wraps a header string in a StringView, with or without an initial model.
 */
using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters.ViewModel
{
	public class ApplicationHeaderViewModel : StringView
	{
		public ApplicationHeaderViewModel(string model)
			: base(model)
		{
		}

		public ApplicationHeaderViewModel()
		{
		}
	}
}
