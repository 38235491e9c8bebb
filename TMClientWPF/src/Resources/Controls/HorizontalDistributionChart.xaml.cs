/*
 * Draws a horizontal bar of activities as grid columns whose widths are proportional to each
 * item's Length, and redraws everything when the Data list is replaced. Each item becomes a filled
 * rectangle with its colour and tooltip. Its height comes from spanning one to four grid rows that
 * all end at the bottom row.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using TMClientWPF.ViewModels;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace TMClientWPF.Resources.Controls;

public partial class HorizontalDistributionChart : UserControl
{
    public static DependencyProperty DataProperty = DependencyProperty.Register(nameof(Data), typeof(List<ActivityViewModel>),
        typeof(HorizontalDistributionChart), new PropertyMetadata(new List<ActivityViewModel>(), HandleDataPropertyChanged));


    public HorizontalDistributionChart()
    {
        InitializeComponent();
    }

    public List<ActivityViewModel> Data
    {
        get => (List<ActivityViewModel>)GetValue(DataProperty);
        set => SetValue(DataProperty, value);
    }

    /// <summary>
    /// Only assigning a new list raises this callback; adding to or removing from the current list
    /// does not redraw.
    /// </summary>
    private static void HandleDataPropertyChanged(DependencyObject bindable, DependencyPropertyChangedEventArgs e)
    {
        var chart = (HorizontalDistributionChart)bindable;
        chart?.DrawBar();
    }

    private void DrawBar()
    {
        BarContainer.ColumnDefinitions.Clear();
        BarContainer.Children.Clear();

        if (Data is null) return;
        if (Data.Count == 0) return;

        for (int i = 0; i < Data.Count; i++)
        {
            var activity = Data[i];

            // Star widths split the bar by Length, so lengths 1 and 3 give a quarter and three
            // quarters.
            BarContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(activity.Length, GridUnitType.Star) });

            var rect = new Rectangle();
            rect.Fill = new SolidColorBrush(activity.Colour);
            rect.ToolTip = activity.Tooltip;
            Grid.SetColumn(rect, i);

            // Each case ends at row 3, so bars share a bottom baseline and differ only in how far
            // up they reach, from a quarter to full height.
            switch (activity.Height)
            {
                case DistributionItemHeight.Full:
                    Grid.SetRowSpan(rect, 4);
                    Grid.SetRow(rect, 0);
                    break;
                case DistributionItemHeight.ThreeQuarter:
                    Grid.SetRowSpan(rect, 3);
                    Grid.SetRow(rect, 1);
                    break;
                case DistributionItemHeight.Half:
                    Grid.SetRowSpan(rect, 2);
                    Grid.SetRow(rect, 2);
                    break;
                case DistributionItemHeight.Quarter:
                    Grid.SetRowSpan(rect, 1);
                    Grid.SetRow(rect, 3);
                    break;
            }
            BarContainer.Children.Add(rect);
        }
    }

    public enum DistributionItemHeight
    {
        Quarter,
        Half,
        ThreeQuarter,
        Full
    }
}
