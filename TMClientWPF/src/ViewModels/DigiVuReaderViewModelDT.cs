/*
 * Adds a subclass of DigiVuReaderViewModel that can be created with no arguments, by passing null
 * for all four base constructor parameters.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Web.WebView2.Core;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.DriversHours.Main07;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Shapes;
using TMClientWPF.Helpers;
using TMClientWPF.Models;
using TachoFile;
using Point = System.Windows.Point;
using VelvoVex.Tachomaster.WTD;
using Path = System.IO.Path;

namespace TMClientWPF.ViewModels
{
    internal class DigiVuReaderViewModelDT : DigiVuReaderViewModel
    {
        /// <summary>
        /// Takes no arguments and gives the base constructor null for each of its four parameters.
        /// </summary>
        public DigiVuReaderViewModelDT()
            : base(null, null, null, null)
        {
        }
    }
}
