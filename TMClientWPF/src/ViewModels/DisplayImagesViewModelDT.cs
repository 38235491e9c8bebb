/*
 * Subclass of DisplayImagesViewModel whose parameterless constructor passes null for all five base
 * constructor arguments.
 */
using Microsoft.Win32;
using System.Windows.Controls;
using TMClientWPF.Views;

namespace TMClientWPF.ViewModels
{
    internal class DisplayImagesViewModelDT : DisplayImagesViewModel
    {
        public DisplayImagesViewModelDT()
            :base(null, null, null, null, null)
        {
        }
    }
}
