/*
 * Maps a window or content width to a Wide, Medium or Narrow breakpoint using fixed pixel
 * thresholds, and treats unmeasured widths as Wide.
 */
using System.Windows;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.Resources.Behaviours;

public static class AdaptiveLayout
{
    public const double WideMinimumWidth = 1180;
    public const double MediumMinimumWidth = 1080;
    public const double RailWidth = 236;

    public static LayoutBreakpoint BreakpointFor(double windowWidth)
    {
        // NaN or non-positive widths fall back to Wide.
        if (double.IsNaN(windowWidth) || windowWidth <= 0)
        {
            return LayoutBreakpoint.Wide;
        }

        if (windowWidth >= WideMinimumWidth)
        {
            return LayoutBreakpoint.Wide;
        }

        // For example, 1100 gives Medium and 1079 gives Narrow.
        return windowWidth >= MediumMinimumWidth
            ? LayoutBreakpoint.Medium
            : LayoutBreakpoint.Narrow;
    }

    public static LayoutBreakpoint BreakpointForContentWidth(double contentWidth)
    {
        if (double.IsNaN(contentWidth) || contentWidth <= 0)
        {
            return LayoutBreakpoint.Wide;
        }

        // Adds the 236 rail width back: content of 900 becomes 1136, which is Medium, and content
        // of 944 reaches 1180, which is Wide.
        return BreakpointFor(contentWidth + RailWidth);
    }
}
