// Stand-in for Spire.Pdf's print settings, which NuGet does not serve here: each setting is applied to
// the System.Drawing.Printing.PrintDocument that PdfDocument.Print() prints.
using System.Drawing.Printing;

namespace Spire.Pdf.Print
{
    public enum PdfSinglePageScalingMode
    {
        FitSize
    }

    public class PdfPrintSettings
    {
        internal readonly PrintDocument Document = new PrintDocument();
        internal int FromPage;
        internal int ToPage;
        internal bool FitSize;

        public string PrinterName
        {
            set { Document.PrinterSettings.PrinterName = value; }
        }

        public bool CanDuplex
        {
            get { return Document.PrinterSettings.CanDuplex; }
        }

        public Duplex Duplex
        {
            set { Document.PrinterSettings.Duplex = value; }
        }

        public bool Color
        {
            set { Document.DefaultPageSettings.Color = value; }
        }

        public PaperSize PaperSize
        {
            set { Document.DefaultPageSettings.PaperSize = value; }
        }

        public string DocumentName
        {
            set { Document.DocumentName = value; }
        }

        public PrintController PrintController
        {
            set { Document.PrintController = value; }
        }

        /// <summary>
        /// Prints only pages from..to, counted from 1.
        /// </summary>
        public void SelectPageRange(int from, int to)
        {
            FromPage = from;
            ToPage = to;
        }

        /// <summary>
        /// Prints one page to a sheet; FitSize scales each page to the paper.
        /// </summary>
        public void SelectSinglePageLayout(PdfSinglePageScalingMode mode, bool customScaling)
        {
            FitSize = mode == PdfSinglePageScalingMode.FitSize;
        }
    }
}
