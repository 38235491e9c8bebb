/*
 * Adds nothing, leaving every QuickAnalysisViewModel value at its default.
 */
namespace TMClientWPF.ViewModels;

internal class QuickAnalysisViewModelDT : QuickAnalysisViewModel
{
}
