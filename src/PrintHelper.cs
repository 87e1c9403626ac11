/*
 * Sends documents to a printer: Word and PDF files go through the Spire libraries with optional
 * printer, duplex, page range, paper and monochrome settings, images and generated pages go
 * through a System.Drawing PrintDocument, and any other file is handed to the shell's Print verb.
 * PrintWord, PrintPDF and PrintImage catch every exception and return 0, so callers tell failure
 * from success by the returned count. PrintBlank and PrintInterval have no catch, so their errors
 * reach the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Diagnostics;
using Spire.Doc;
using Spire.Pdf;
using Spire.Pdf.Print;

namespace BatchEditDoc
{
    class PrintHelper
    {
        /// <summary>
        /// Word默认直接打印
        /// </summary>
        /// <param name="fileName"></param>
        public static void Print(string fileName)
        {
            try
            {
                // The shell picks the program registered for the file's extension and asks it to
                // print, so the result depends on the machine's file associations; failures only
                // reach standard error.
                ProcessStartInfo info = new ProcessStartInfo(fileName);
                info.CreateNoWindow = true;
                info.Verb = "Print";
                info.WindowStyle = ProcessWindowStyle.Hidden;
                Process.Start(info);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }

        }

        /// <summary>
        /// Word打印
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <param name="printername">打印机名</param>
        /// <returns>返回值：文档页数，0表示失败</returns>
        public static int PrintWord(string filepath, string printername, bool isDuplex, bool isBlack, int fromPage, int toPage, string pageType)
        {
            int pageCount = 0;
            try
            {
                Document document = new Document();
                document.LoadFromFile(filepath);
                // The count is read before any range is applied, so it is the whole document's
                // page count: a 10-page file printed with pages 2 to 3 still returns 10.
                pageCount = document.PageCount;
                PrintDocument printDocument = document.PrintDocument;
                if (printername != null)//默认打印机有双面打印功能，注意PrinterName必须放在CanDuplex前
                {
                    printDocument.PrinterSettings.PrinterName = printername;
                }
                if (isDuplex)//双页打印
                {
                    if (printDocument.PrinterSettings.CanDuplex == true)
                    {
                        printDocument.PrinterSettings.Duplex = Duplex.Vertical;//双面打印设置
                    }

                }
                // A range is applied only when both ends are non-zero, so 0 for either end prints
                // every page.
                if (fromPage != 0 && toPage != 0)
                {
                    printDocument.PrinterSettings.FromPage = fromPage;
                    printDocument.PrinterSettings.ToPage = toPage;
                }
                if (pageType != null)
                {
                    PaperSize paperSize = null;
                    // PaperName must match pageType exactly, including case, because string.Equals
                    // is an ordinal comparison.
                    foreach (PaperSize paperSizetmp in printDocument.PrinterSettings.PaperSizes)
                    {
                        if (paperSizetmp.PaperName.Equals(pageType))//此打印机支持的纸张
                        {
                            paperSize = paperSizetmp;
                            break;
                        }
                    }
                    printDocument.PrinterSettings.DefaultPageSettings.PaperSize = paperSize;
                }
                if (isBlack)
                {
                    printDocument.PrinterSettings.DefaultPageSettings.Color = false;
                }
                printDocument.DocumentName = Path.GetFileName(filepath);//任务名称
                // Copies is forced to 1, whatever the printer's settings hold.
                printDocument.PrinterSettings.Copies = 1;//打印份数
                // StandardPrintController prints without the progress dialog that the default
                // controller can show.
                printDocument.PrintController = new System.Drawing.Printing.StandardPrintController();
                printDocument.Print();//打印
            }
            catch (Exception)
            {
                return 0;
            }
            return pageCount;
        }

        /// <summary>
        /// PDF打印
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <param name="printername">打印机名</param>
        /// <returns>返回值：文档页数，0表示失败</returns>
        public static int PrintPDF(string filepath, string printername, bool isDuplex, bool isBlack, int fromPage, int toPage, string pageType)
        {
            int pageCount = 0;
            try
            {
                PdfDocument pdfDocument = new PdfDocument();
                pdfDocument.LoadFromFile(filepath);//加载文件

                if (printername != null)//默认打印机有双面打印功能，注意PrinterName必须放在CanDuplex前
                {
                    pdfDocument.PrintSettings.PrinterName = printername;
                }
                // As in PrintWord, this is the full page count, taken before SelectPageRange
                // narrows what is printed.
                pageCount = pdfDocument.Pages.Count;
                if (fromPage != 0 && toPage != 0)
                {
                    pdfDocument.PrintSettings.SelectPageRange(fromPage, toPage);
                }
                if (isDuplex)//双页打印
                {
                    if (pdfDocument.PrintSettings.CanDuplex == true)
                    {
                        pdfDocument.PrintSettings.Duplex = Duplex.Vertical;//双面打印设置
                    }
                }

                if (isBlack)
                {
                    pdfDocument.PrintSettings.Color = false;
                }
                if (pageType != null)
                {
                    PaperSize paperSize = null;
                    // The match is made against printername's paper sizes, or the default printer's.
                    PrintDocument tempDocument = new PrintDocument();
                    if (printername != null)
                    {
                        tempDocument.PrinterSettings.PrinterName = printername;
                    }
                    foreach (PaperSize paperSizetmp in tempDocument.PrinterSettings.PaperSizes)
                    {
                        if (paperSizetmp.PaperName.Equals(pageType))//此打印机支持的纸张
                        {
                            paperSize = paperSizetmp;
                            break;
                        }
                    }
                    pdfDocument.PrintSettings.PaperSize = paperSize; //设置的是Pdf配置里的纸张大小
                    // FitSize scaling makes each PDF page fit the chosen paper rather than print
                    // at its own size.
                    pdfDocument.PrintSettings.SelectSinglePageLayout(PdfSinglePageScalingMode.FitSize, true);

                }
                pdfDocument.PrintSettings.DocumentName = Path.GetFileName(filepath);//任务名称
                // As in PrintWord, this suppresses the print progress dialog.
                pdfDocument.PrintSettings.PrintController = new System.Drawing.Printing.StandardPrintController();
                pdfDocument.Print();//此处为执行打印操作的函数
            }
            catch
            {
                return 0;
            }
            return pageCount;
        }


        /// <summary>
        /// 图片打印
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static int PrintImage(string filepath)
        {
            try
            {
                // No printer is named, so the system default printer and its default settings are
                // used.
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += (sender, e) =>
                {
                    // The image is loaded inside the handler, which runs during Print(), so a
                    // missing or unreadable file throws out of Print() into the catch below and
                    // the method returns 0.
                    Image image = Image.FromFile(filepath);
                    // Drawing into PageBounds stretches the image to the whole sheet without
                    // keeping its aspect ratio.
                    e.Graphics.DrawImage(image, e.PageBounds);//只可读类型
                    e.HasMorePages = false;//如果设置为false，该页面只输出一次
                    image.Dispose();
                };
                printDocument.Print();
            }
            catch
            {
                return 0;
            }
            // 1 stands for the single page printed, matching the page-count returns of the other
            // methods.
            return 1;
        }

        /// <summary>
        /// 测试用，打印一个空白页
        /// </summary>
        public static void PrintBlank()
        {
            PrintDocument printDocument = new PrintDocument();
            printDocument.PrintPage += (sender, e) =>
            {
                e.HasMorePages = false;//如果设置为false，该页面只输出一次
            };
            // Without a try block, a missing printer or printing error is thrown to the caller.
            printDocument.Print();
        }

        public static void PrintInterval(string title)
        {
            PrintDocument printDocument = new PrintDocument();
            printDocument.PrintPage += (sender, e) =>
            {
                // The relative path is resolved against the process's current working directory,
                // so the image must be present there when the page is rendered.
                Image image = Image.FromFile("interval.jpg");
                e.Graphics.DrawImage(image, e.PageBounds);

                Font font = new Font("Arial", 20);
                // The title is drawn after the background image so that it appears on top of it,
                // starting 200 units from the top-left of the page.
                e.Graphics.DrawString(title, font, Brushes.Black, 200, 200);
                font.Dispose();

                e.HasMorePages = false;//如果设置为false，该页面只输出一次
                image.Dispose();
            };
            printDocument.Print();
        }
    }
}
