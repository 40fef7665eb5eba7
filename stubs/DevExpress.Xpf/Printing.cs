// Stand-in for DevExpress (WPF part), written from the program's callers: a print preview of a grid view as a paged flow
// document, which the reader can print.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DevExpress.Drawing.Printing;
using DevExpress.Xpf.Grid;

namespace DevExpress.Drawing.Printing
{
    public enum DXPaperKind
    {
        A4
    }
}

namespace DevExpress.Xpf.Printing
{
    public interface IPrintableControl
    {
    }

    public class PrintableControlLink
    {
        private readonly IPrintableControl control;

        public PrintableControlLink(IPrintableControl control)
        {
            this.control = control;
        }

        public DXPaperKind PaperKind { get; set; }

        public bool Landscape { get; set; }

        public object PageFooterData { get; set; }

        // Its DataContext has the footer data as Content.
        public DataTemplate PageFooterTemplate { get; set; }

        public void ShowPrintPreview(Window owner)
        {
            var rows = new TableRowGroup();
            foreach (var values in ((TableView)control).Table())
            {
                var row = new TableRow();
                foreach (var value in values) row.Cells.Add(new TableCell(new Paragraph(new Run(Convert.ToString(value)))));
                rows.Rows.Add(row);
            }
            // A4 at 96 pixels per inch.
            double width = 793.7, height = 1122.5;
            var document = new FlowDocument(new Table { RowGroups = { rows } })
            {
                PageWidth = Landscape ? height : width, PageHeight = Landscape ? width : height, ColumnWidth = double.MaxValue
            };
            if (PageFooterTemplate != null)
                document.Blocks.Add(new BlockUIContainer(new ContentPresenter { ContentTemplate = PageFooterTemplate, Content = new { Content = PageFooterData } }));
            new Window { Owner = owner, Title = "Print preview", Content = new FlowDocumentReader { Document = document, ViewingMode = FlowDocumentReaderViewingMode.Page } }.Show();
        }
    }
}
