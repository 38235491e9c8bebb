using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Web.WebView2.Core;
using Microsoft.Xaml.Behaviors;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using VelvoVex.Tachomaster.DriversHours.Main07;
using VelvoVex.Tachomaster.DriversHours.Main07.Configuration;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Shapes;
using TMClientWPF.Helpers;
using TMClientWPF.Models;
using TMClientWPF.Services;
using TMClientWPF.Services.SmartCard;
using TachoFile;
using Xceed.Wpf.Toolkit;
using Point = System.Windows.Point;
using VelvoVex.Tachomaster.WTD;
using VelvoVex.Tachomaster.WTD.Models;
using VelvoVex.Tachomaster.WTD.Services;
using TMClientWPF.Views.Panels;
using Path = System.IO.Path;

namespace TMClientWPF.ViewModels
{
    /// <summary>
    /// Parameterless subclass for the designer. All four base constructor arguments are passed as
    /// null, so any base member that reads them sees null.
    /// </summary>
    internal class DigiVuReaderViewModelDT : DigiVuReaderViewModel
    {
        public DigiVuReaderViewModelDT()
            : base(null, null, null, null)
        {
        }
    }
}
