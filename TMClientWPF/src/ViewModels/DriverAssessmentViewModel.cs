/*
 * Holds assessment card values as bindable state: the CommunityToolkit source generator turns each
 * underscore field marked ObservableProperty into a public property that raises change
 * notifications, which is why the class is partial.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using VelvoVex.Core.SmartCard.Pcscsharp;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Windows;
using Tachosys.System;
using TMClientWPF.Models;

namespace TMClientWPF.ViewModels
{
    public partial class DriverAssessmentViewModel : ObservableObject
    {
        #region Driver Assessment card fields
        /// <summary>
        /// Nullable value types let each number or date stay null rather than falling back to a
        /// default such as zero.
        /// </summary>
        [ObservableProperty]
        uint? _siteNumber;

        [ObservableProperty]
        int? _memCode;

        [ObservableProperty]
        DateTime? _date;

        [ObservableProperty]
        DateTime? _expiry;

        [ObservableProperty]
        int? _pass;

        [ObservableProperty]
        string _category;

        [ObservableProperty]
        string _grade;

        [ObservableProperty]
        string _dataSource;

        [ObservableProperty]
        string _name;

        /// <summary>
        /// The prohibition group repeats the site number, code and date fields and adds reason and
        /// comment text.
        /// </summary>
        [ObservableProperty]
        int? _prohibited;

        [ObservableProperty]
        uint? _prohibitedSiteNumber;

        [ObservableProperty]
        int? _prohibitedMemCode;

        [ObservableProperty]
        DateTime? _prohibitedDate;

        [ObservableProperty]
        string _prohibitedReason;

        [ObservableProperty]
        string _prohibitedComment;

        #endregion
    }
}
