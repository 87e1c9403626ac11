// Stand-in for Spire.Pdf's PdfDocument, which NuGet does not serve here: reads a PDF with PdfPig and
// prints each page's words at their places. A plain text-only printout, not a renderer.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using Spire.Pdf.Print;
using UglyToad.PdfPig.Content;

namespace Spire.Pdf
{
    public class PdfDocument
    {
        private readonly PdfPrintSettings printSettings = new PdfPrintSettings();
        private List<Page> pages = new List<Page>();

        public PdfPrintSettings PrintSettings
        {
            get { return printSettings; }
        }

        public IList<Page> Pages
        {
            get { return pages; }
        }

        /// <summary>
        /// Reads the PDF's pages.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            using (UglyToad.PdfPig.PdfDocument document = UglyToad.PdfPig.PdfDocument.Open(fileName))
            {
                pages = document.GetPages().ToList();
            }
        }

        /// <summary>
        /// Prints the selected pages, or all, with the print settings.
        /// </summary>
        public void Print()
        {
            int pageIndex = printSettings.FromPage != 0 ? printSettings.FromPage - 1 : 0;
            int lastPage = printSettings.ToPage != 0 && printSettings.ToPage < pages.Count ? printSettings.ToPage : pages.Count;
            PrintPageEventHandler printPage = (sender, e) =>
            {
                Page page = pages[pageIndex];
                // PDF points are 1/72 inch and the page is drawn in 1/100 inch, from the top.
                float scale = 100f / 72;
                if (printSettings.FitSize)
                {
                    scale = System.Math.Min(e.PageBounds.Width / (float)page.Width, e.PageBounds.Height / (float)page.Height);
                }
                foreach (Word word in page.GetWords())
                {
                    using (Font font = new Font("Arial", (float)word.Letters[0].PointSize * scale * 0.72f))
                    {
                        e.Graphics.DrawString(word.Text, font, Brushes.Black, (float)word.BoundingBox.Left * scale, (float)(page.Height - word.BoundingBox.Top) * scale);
                    }
                }
                pageIndex++;
                e.HasMorePages = pageIndex < lastPage;
            };
            printSettings.Document.PrintPage += printPage;
            try
            {
                printSettings.Document.Print();
            }
            finally
            {
                printSettings.Document.PrintPage -= printPage;
            }
        }
    }
}
