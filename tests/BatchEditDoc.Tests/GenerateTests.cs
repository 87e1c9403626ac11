/*
 * Checks the template generators end to end. Each test builds a template with NPOI in its own temp
 * folder, then runs either Program.Main or ExcelHelper on it. It reopens the output with NPOI or
 * ExcelHelper.ExcelToDataTable to check the replaced text. MakeWorkbook gives the .xlsx and .xls
 * tests the same sheet layout. Program.Main returns 0 on success and 1 for an unknown or absent
 * command, while a missing template escapes as FileNotFoundException.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Xunit;

namespace BatchEditDoc.Tests
{
    public class GenerateTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own random folder and
        /// fixed names like out.xlsx never collide.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// Writes a workbook with "{name}" on two sheets, a numeric cell and a missing second row.
        /// </summary>
        private string MakeWorkbook(IWorkbook workbook, string fileName)
        {
            // Row 0 of sheet One holds a string with a key next to a number, so replacement must
            // leave non-string cells alone.
            IRow first = workbook.CreateSheet("One").CreateRow(0);
            first.CreateCell(0).SetCellValue("Dear {name}");
            first.CreateCell(1).SetCellValue(42);
            // A second sheet proves that keys are replaced on every sheet, not just the first.
            workbook.CreateSheet("Two").CreateRow(0).CreateCell(0).SetCellValue("{name}!");
            // Row 1 is never created, so row 2 leaves a gap in the sheet.
            workbook.GetSheetAt(0).CreateRow(2).CreateCell(0).SetCellValue("last");
            string path = Path.Combine(folder, fileName);
            using (FileStream stream = File.Create(path))
            {
                workbook.Write(stream);
            }
            return path;
        }

        [Fact]
        public void GenerateWordReplacesKeysInParagraphsAndTableCellsFromTheCommandLine()
        {
            XWPFDocument template = new XWPFDocument();
            template.CreateParagraph().CreateRun().SetText("Dear {name},");
            // A table cell checks that replacement reaches tables as well as body paragraphs.
            template.CreateTable(1, 1).GetRow(0).GetCell(0).SetText("Sum: {sum}");
            string templateFile = Path.Combine(folder, "template.docx");
            using (FileStream stream = File.Create(templateFile))
            {
                template.Write(stream);
            }
            string target = Path.Combine(folder, "out.docx");

            // Arguments after the two paths are key=value pairs. The cell reads "Sum: 1+1=2", so
            // each pair splits at its first '=' and the rest is kept as the value.
            Assert.Equal(0, Program.Main(new[] { "GenerateWord", templateFile, target, "{name}=Ann", "{sum}=1+1=2" }));

            using (FileStream stream = File.OpenRead(target))
            {
                XWPFDocument doc = new XWPFDocument(stream);
                Assert.Equal("Dear Ann,", doc.Paragraphs[0].ParagraphText);
                Assert.Equal("Sum: 1+1=2", doc.Tables[0].GetRow(0).GetCell(0).GetText());
            }
            // A missing template is not turned into an exit code; the exception comes straight out
            // of Main.
            Assert.Throws<FileNotFoundException>(() => Program.Main(new[] { "GenerateWord", Path.Combine(folder, "missing.docx"), target }));
        }

        [Fact]
        public void GenerateExcelReplacesStringCellsOnEverySheetAndKeepsNumbers()
        {
            string templateFile = MakeWorkbook(new XSSFWorkbook(), "template.xlsx");
            string target = Path.Combine(folder, "out.xlsx");

            ExcelHelper.GenerateExcel(templateFile, target, new Dictionary<string, string> { { "{name}", "Ann" } });

            using (FileStream stream = File.OpenRead(target))
            {
                IWorkbook workbook = new XSSFWorkbook(stream);
                Assert.Equal("Dear Ann", workbook.GetSheetAt(0).GetRow(0).GetCell(0).StringCellValue);
                // The cell must still be numeric, since reading NumericCellValue from a string
                // cell would fail.
                Assert.Equal(42, workbook.GetSheetAt(0).GetRow(0).GetCell(1).NumericCellValue);
                Assert.Equal("Ann!", workbook.GetSheetAt(1).GetRow(0).GetCell(0).StringCellValue);
            }
            Assert.Throws<FileNotFoundException>(() => ExcelHelper.GenerateExcel(Path.Combine(folder, "missing.xlsx"), target, new Dictionary<string, string>()));
        }

        [Fact]
        public void ExcelToDataTableNamesColumnsFromTheFirstRowAndKeepsMissingRows()
        {
            DataTable table = ExcelHelper.ExcelToDataTable(MakeWorkbook(new XSSFWorkbook(), "table.xlsx"));

            // Columns are named by index rather than by header text, and their number comes from
            // the first row's two cells.
            Assert.Equal(new[] { "Columns0", "Columns1" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
            Assert.Equal(2, table.Columns.Count);
            // The first row is kept as data, and the number 42 comes back as the string "42".
            Assert.Equal(new object[] { "Dear {name}", "42" }, table.Rows[0].ItemArray);
            // The missing sheet row becomes an all-DBNull row, so table row indexes match sheet
            // row numbers and "last" lands at index 2.
            Assert.Equal(new object[] { System.DBNull.Value, System.DBNull.Value }, table.Rows[1].ItemArray);
            Assert.Equal("last", table.Rows[2][0]);
        }

        [Fact]
        public void XlsFilesAreGeneratedAndReadAsBinaryWorkbooks()
        {
            // An HSSF workbook writes the binary .xls format, so both generating and reading are
            // checked on it as well.
            string templateFile = MakeWorkbook(new HSSFWorkbook(), "template.xls");
            string target = Path.Combine(folder, "out.xls");

            ExcelHelper.GenerateExcel(templateFile, target, new Dictionary<string, string> { { "{name}", "Ann" } });

            Assert.Equal("Dear Ann", ExcelHelper.ExcelToDataTable(target).Rows[0][0]);
        }

        [Fact]
        public void AnUnknownOrMissingCommandExitsWithOne()
        {
            Assert.Equal(1, Program.Main(new[] { "Unknown" }));
            // An empty argument array counts as a missing command and also returns 1.
            Assert.Equal(1, Program.Main(new string[0]));
        }
    }
}
