/*
 * Subclass of DriverAssessmentViewModel with an empty parameterless constructor, so every property
 * keeps its default null value.
 */
using System.Net.Http;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Threading;
using Tachosys.System;

namespace TMClientWPF.ViewModels
{
    internal class DriverAssessmentViewModelDT : DriverAssessmentViewModel
    {
        public DriverAssessmentViewModelDT()
        {
        }
    }
}
