/*
 * Parameterless subclass that passes null for all fifteen base constructor dependencies.
 */
using TachoFile;
using TMClientWPF.Service;

namespace TMClientWPF.ViewModels
{
	internal class HomeViewModelDT : HomeViewModel
	{
		public HomeViewModelDT() : base(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null)
		{

		}

	}
}
