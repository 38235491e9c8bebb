/*
 * Code-behind for one day row of an activity chart. The view model passed in becomes the
 * DataContext. Three dependency properties forward their values into named child elements when
 * they change: Data goes to Chart, DayLabelText to the DayLabel content, and DateWidth to the
 * width of DateColumn.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TMClientWPF.ViewModels;

namespace TMClientWPF.Resources.Controls;

/// <summary>
/// Interaction logic for TMActivityDayChart.xaml
/// </summary>
public partial class TMActivityDayChart : UserControl
{
    private readonly TmActivityChartItemViewModel _vm;

    public TMActivityDayChart(TmActivityChartItemViewModel viewModel)
    {
        // Set before InitializeComponent so that markup bindings resolve against the view model as
        // soon as the elements are built.
        this.DataContext = viewModel;

        InitializeComponent();
    }
    
    public static DependencyProperty DayLabelTextProperty =
        DependencyProperty.Register("DayLabelText", typeof(string), typeof(TMActivityDayChart), new PropertyMetadata(string.Empty, new(HandleDayLabelPropertyChanged)));
    
    /// <summary>
    /// Property-changed callbacks run only when a value differs from the current one, so these
    /// defaults are never copied into Chart, DayLabel or DateColumn.
    /// </summary>
    public static DependencyProperty DataProperty =
        DependencyProperty.Register("Data", typeof(List<ActivityViewModel>), typeof(TMActivityDayChart), new PropertyMetadata(new List<ActivityViewModel>(), new(HandleDataPropertyChanged)));

    public static DependencyProperty DateWidthProperty =
        DependencyProperty.Register("DateWidth", typeof(double), typeof(TMActivityDayChart), new PropertyMetadata(20.0, new(HandleDateWidthPropertyChanged)));
    
    public List<ActivityViewModel> Data
    {
        get => (List<ActivityViewModel>)GetValue(DataProperty);
        set => SetValue(DataProperty, value);
    }

    public string DayLabelText
    {
        get => (string)GetValue(DayLabelTextProperty);
        set => SetValue(DayLabelTextProperty, value);
    }

    public double DateWidth
    {
        get => (double)GetValue(DateWidthProperty);
        set => SetValue(DateWidthProperty, value);
    }

    static void HandleDataPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
        TMActivityDayChart? yoSelf = bindable as TMActivityDayChart;
        if (yoSelf is not null)
        {
            yoSelf.Chart.Data = yoSelf.Data;
        }
    }
    
    static void HandleDayLabelPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
        TMActivityDayChart? yoSelf = bindable as TMActivityDayChart;
        if (yoSelf is not null)
        {
            yoSelf.DayLabel.Content = yoSelf.DayLabelText;
        }
    }

    static void HandleDateWidthPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
        TMActivityDayChart? yoSelf = bindable as TMActivityDayChart;
        if (yoSelf is not null)
        {
            // Sets a fixed width in device-independent pixels, replacing any star or auto sizing
            // the column had.
            yoSelf.DateColumn.Width = new GridLength(yoSelf.DateWidth);
        }
    }
}
