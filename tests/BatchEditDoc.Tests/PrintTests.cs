/*
 * Runs PrintHelper's print methods on the machine's printer and checks each job through the PDF it
 * leaves in ~/PDF. Printout snapshots that folder, runs the print action, polls for a new complete
 * file and parses it with PdfPig. Text flattens a page's words into one string for the asserts.
 * Printout treats any new file as the job's output, so jobs must run one at a time; the assembly
 * attribute enforces this. Each print method returns the file's total page count, or 0 when the
 * file is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NPOI.XWPF.UserModel;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

// PrintTests reads the process-wide stderr and working directory, so no other test runs beside them.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BatchEditDoc.Tests
{
    /// <summary>
    /// Prints to the stand-in printer (stubs/printer), one job at a time, and reads what it writes to ~/PDF.
    /// </summary>
    public class PrintTests
    {
        private static readonly string Printouts = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// Runs a print job and returns the pages of the PDF that it leaves in ~/PDF, waiting about 30 s at most.
        /// </summary>
        private static List<Page> Printout(Action print)
        {
            Directory.CreateDirectory(Printouts);
            // Every file that is not in this snapshot after print() is taken as this job's output,
            // and the first complete one wins.
            HashSet<string> before = new HashSet<string>(Directory.GetFiles(Printouts));
            print();
            // 300 polls at 100 ms each give the roughly 30 s limit.
            for (int i = 0; i < 300; i++)
            {
                foreach (string file in Directory.GetFiles(Printouts).Where(file => !before.Contains(file)))
                {
                    byte[] bytes = File.ReadAllBytes(file);
                    // A PDF that is still being written has no end-of-file marker yet.
                    if (Encoding.ASCII.GetString(bytes).TrimEnd().EndsWith("%%EOF"))
                    {
                        // Opening from the bytes already read keeps the printout file unlocked,
                        // and ToList collects the pages before the document is disposed.
                        using (PdfDocument pdf = PdfDocument.Open(bytes))
                        {
                            return pdf.GetPages().ToList();
                        }
                    }
                }
                Thread.Sleep(100);
            }
            // Reached only when no new, complete PDF has appeared within the polling window.
            throw new TimeoutException("no printout in " + Printouts);
        }

        private static string Text(Page page)
        {
            // Joining words with single spaces lets a multi-word title such as "Batch 1" compare
            // as one string.
            return string.Join(" ", page.GetWords().Select(word => word.Text));
        }

        [Fact]
        public void PrintWordPrintsEachPageOrTheSelectedRangeAndCountsAllPages()
        {
            XWPFDocument doc = new XWPFDocument();
            XWPFRun run = doc.CreateParagraph().CreateRun();
            run.SetText("Alpha");
            // The page break splits the text across two pages, so range printing can be told apart
            // from printing everything.
            run.AddBreak(BreakType.PAGE);
            doc.CreateParagraph().CreateRun().SetText("Omega");
            string file = Path.Combine(folder, "two.docx");
            using (FileStream stream = File.Create(file))
            {
                doc.Write(stream);
            }
            int count = 0;

            List<Page> pages = Printout(() => count = PrintHelper.PrintWord(file, null, false, false, 0, 0, null));
            Assert.Equal(2, count);
            Assert.Equal(2, pages.Count);
            Assert.Contains("Alpha", Text(pages[0]));
            Assert.Contains("Omega", Text(pages[1]));

            // This call names a printer and selects only page 2. It still returns 2, so the result
            // is the document's page count, not the number of pages printed.
            pages = Printout(() => count = PrintHelper.PrintWord(file, "PDF", true, true, 2, 2, null));
            Assert.Equal(2, count);
            Assert.Single(pages);
            Assert.Equal("Omega", Text(pages[0]));

            // Unlike the generate commands, a missing file here returns 0 instead of throwing.
            Assert.Equal(0, PrintHelper.PrintWord(Path.Combine(folder, "missing.docx"), null, false, false, 0, 0, null));
        }

        [Fact]
        public void PrintPDFPrintsItsPagesScaledToTheNamedPaper()
        {
            PdfDocumentBuilder builder = new PdfDocumentBuilder();
            PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
            builder.AddPage(PageSize.A4).AddText("Alpha", 12, new PdfPoint(50, 700), font);
            builder.AddPage(PageSize.A4).AddText("Omega", 12, new PdfPoint(50, 700), font);
            string file = Path.Combine(folder, "two.pdf");
            File.WriteAllBytes(file, builder.Build());
            int count = 0;

            List<Page> pages = Printout(() => count = PrintHelper.PrintPDF(file, null, false, false, 0, 0, null));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "Alpha", "Omega" }, pages.Select(Text));

            // "A5" scales the pages to that paper. A5 is 148 mm wide, about 419.5 pt, so the width
            // check with precision 0 rounds it to 420.
            pages = Printout(() => count = PrintHelper.PrintPDF(file, "PDF", true, true, 2, 2, "A5"));
            Assert.Equal(2, count);
            Assert.Equal("Omega", Text(pages.Single()));
            Assert.Equal(420, pages[0].Width, 0);

            Assert.Equal(0, PrintHelper.PrintPDF(Path.Combine(folder, "missing.pdf"), null, false, false, 0, 0, null));
        }

        [Fact]
        public void PrintImagePrintsOnePage()
        {
            int count = 0;
            // interval.jpg is read from the test output folder.
            Assert.Single(Printout(() => count = PrintHelper.PrintImage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "interval.jpg"))));
            Assert.Equal(1, count);
            Assert.Equal(0, PrintHelper.PrintImage(Path.Combine(folder, "missing.jpg")));
        }

        [Fact]
        public void PrintBlankPrintsOnePage()
        {
            Assert.Single(Printout(PrintHelper.PrintBlank));
        }

        [Fact]
        public void PrintIntervalPrintsItsTitleOnTheSeparatorImage()
        {
            // The separator image is looked up relative to the working directory, so the directory
            // is set to the output folder that holds interval.jpg.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The printed page must carry only the title as text, with no other words from the
            // image.
            Assert.Equal("Batch 1", Text(Printout(() => PrintHelper.PrintInterval("Batch 1")).Single()));
        }

        [Fact]
        public void PrintWritesTheErrorWhenTheFileCannotBeOpened()
        {
            TextWriter error = Console.Error;
            StringWriter written = new StringWriter();
            // stderr is redirected to capture what Print reports when it cannot open the file.
            Console.SetError(written);
            try
            {
                PrintHelper.Print(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "interval.jpg"));
            }
            finally
            {
                // Restoring in finally keeps later tests writing to the real stderr even if Print
                // throws.
                Console.SetError(error);
            }
            // Only checks that something was written, not the wording.
            Assert.NotEqual("", written.ToString());
        }
    }
}
