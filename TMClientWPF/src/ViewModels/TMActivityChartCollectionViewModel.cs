/*
 * Holds the list of day items and the date column width for an activity chart, and raises change
 * notifications for these and for the scale row, which the constructor leaves at zero.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;

namespace TMClientWPF.ViewModels;
public partial class TMActivityChartCollectionViewModel : ObservableObject
{
    [ObservableProperty]
    private List<TmActivityChartItemViewModel> _days;

    [ObservableProperty]
    private double _dateWidth;

    [ObservableProperty]
    private int _scaleRow;

    public TMActivityChartCollectionViewModel(List<TmActivityChartItemViewModel> days, double dateWidth)
    {
        _days = days;
        _dateWidth = dateWidth;
    }
}
