// Stand-in for Spire.Doc's Document, which NuGet does not serve here: reads a .docx with NPOI and
// prints its body text, a fixed number of lines to a page. A plain text layout, not a renderer.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.XWPF.UserModel;

namespace Spire.Doc
{
    public class Document
    {
        private const int LinesPerPage = 50;
        private readonly List<List<string>> pages = new List<List<string>>();
        private PrintDocument printDocument;
        private int pageIndex;

        public int PageCount
        {
            get { return pages.Count; }
        }

        /// <summary>
        /// The document that prints this file's pages, one page per PrintPage call; the same object each time.
        /// </summary>
        public PrintDocument PrintDocument
        {
            get
            {
                if (printDocument == null)
                {
                    printDocument = new PrintDocument();
                    printDocument.BeginPrint += (sender, e) => pageIndex = printDocument.PrinterSettings.FromPage != 0 ? printDocument.PrinterSettings.FromPage - 1 : 0;
                    printDocument.PrintPage += PrintPage;
                }
                return printDocument;
            }
        }

        /// <summary>
        /// Reads the .docx and lays its paragraphs, and the paragraphs of its table cells, out as pages of lines.
        /// </summary>
        public void LoadFromFile(string fileName)
        {
            XWPFDocument doc;
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                doc = new XWPFDocument(stream);
            }
            pages.Clear();
            pages.Add(new List<string>());
            foreach (IBodyElement element in doc.BodyElements)
            {
                if (element is XWPFParagraph)
                {
                    AddParagraph((XWPFParagraph)element);
                }
                else if (element is XWPFTable)
                {
                    foreach (XWPFTableRow row in ((XWPFTable)element).Rows)
                    {
                        foreach (XWPFTableCell cell in row.GetTableCells())
                        {
                            foreach (XWPFParagraph paragraph in cell.Paragraphs)
                            {
                                AddParagraph(paragraph);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a paragraph as one line, starting a new page at each page break in its runs.
        /// </summary>
        private void AddParagraph(XWPFParagraph paragraph)
        {
            StringBuilder line = new StringBuilder();
            foreach (XWPFRun run in paragraph.Runs)
            {
                foreach (object item in run.GetCTR().Items)
                {
                    if (item is CT_Text)
                    {
                        line.Append(((CT_Text)item).Value);
                    }
                    else if (item is CT_Br && ((CT_Br)item).type == ST_BrType.page)
                    {
                        if (line.Length > 0)
                        {
                            AddLine(line.ToString());
                            line.Clear();
                        }
                        pages.Add(new List<string>());
                    }
                }
            }
            AddLine(line.ToString());
        }

        /// <summary>
        /// Adds a line to the last page, or to a new page when the last one is full.
        /// </summary>
        private void AddLine(string line)
        {
            if (pages[pages.Count - 1].Count == LinesPerPage)
            {
                pages.Add(new List<string>());
            }
            pages[pages.Count - 1].Add(line);
        }

        /// <summary>
        /// Draws the current page's lines, and asks for the next page up to ToPage when it is set.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            int toPage = printDocument.PrinterSettings.ToPage;
            int lastPage = toPage != 0 && toPage < pages.Count ? toPage : pages.Count;
            using (Font font = new Font("Arial", 10))
            {
                float y = e.MarginBounds.Top;
                foreach (string line in pages[pageIndex])
                {
                    e.Graphics.DrawString(line, font, Brushes.Black, e.MarginBounds.Left, y);
                    y += font.GetHeight(e.Graphics);
                }
            }
            pageIndex++;
            e.HasMorePages = pageIndex < lastPage;
        }
    }
}
