/*
 * Shows a flow document in a preview viewer. On Print, it resizes that same document to the chosen
 * printer's printable area and prints it with one column spanning each page.
 */
using System;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TMClientWPF.Views.Kiosk;

public partial class PrintPreviewWindow : Window
{
    private readonly FlowDocument _document;
    private readonly string _jobTitle;

    public PrintPreviewWindow(FlowDocument document, string jobTitle)
    {
        _document = document;
        _jobTitle = jobTitle;
        InitializeComponent();
        PreviewViewer.Document = document;
    }

    private void Print_Click(object sender, RoutedEventArgs e)
    {
        var dlg = new PrintDialog();
        // Preselects the local default queue. If that lookup throws, the dialog keeps its own
        // choice.
        TrySelectDefaultPrinter(dlg);

        if (dlg.ShowDialog() != true)
        {
            return;
        }

        _document.PageWidth = dlg.PrintableAreaWidth;
        _document.PageHeight = dlg.PrintableAreaHeight;

        // Unset padding reads as NaN and counts as zero. A printable width of 800 with padding of
        // 50 per side gives a 700-wide column that fills the page, and Math.Max keeps it at least
        // 1.
        double horizontalPadding = (double.IsNaN(_document.PagePadding.Left) ? 0d : _document.PagePadding.Left)
            + (double.IsNaN(_document.PagePadding.Right) ? 0d : _document.PagePadding.Right);
        _document.ColumnGap = 0;
        _document.IsColumnWidthFlexible = false;
        _document.ColumnWidth = Math.Max(1d, dlg.PrintableAreaWidth - horizontalPadding);

        dlg.PrintDocument(((IDocumentPaginatorSource)_document).DocumentPaginator, _jobTitle);
        // The window closes only after printing. Cancelling the dialog leaves the preview open.
        Close();
    }

    private static void TrySelectDefaultPrinter(PrintDialog dialog)
    {
        try
        {
            using var server = new LocalPrintServer();
            dialog.PrintQueue = server.DefaultPrintQueue;
        }
        catch (Exception)
        {
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
