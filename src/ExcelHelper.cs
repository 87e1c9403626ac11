/*
 * Fills spreadsheet templates and reads spreadsheets into tables using NPOI. GenerateExcel opens
 * the template, walks every sheet, row and cell, and replaces each dictionary key found in string
 * cells with its value. It then writes the result to a new file. ExcelToDataTable reads the first
 * sheet into a DataTable of positional text columns. Both use HSSF for an exact '.xls' extension
 * and XSSF for anything else.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace BatchEditDoc
{
    class ExcelHelper
    {
        /// <summary>
        /// 批量生成Excel
        /// </summary>
        /// <param name="templateFile">模板文件路径</param>
        /// <param name="targetFilePath">文件保存文件夹</param>
        /// <param name="bookmarks">需要修改的内容</param>
        public static void GenerateExcel(string templateFile, string targetFilePath, Dictionary<string, string> bookmarks)
        {
            // Any failure, including a missing template or locked target, is rethrown to the caller.
            try
            {
                using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    IWorkbook workbook = null;
                    // The format comes from targetFilePath, not templateFile. The comparison is
                    // case-sensitive, so '.XLS' falls through to XSSF.
                    string extension = Path.GetExtension(targetFilePath);
                    if (extension.Equals(".xls"))
                    {
                        workbook = new HSSFWorkbook(stream);
                    }
                    else
                    {
                        workbook = new XSSFWorkbook(stream);
                    }
                    for (int j = 0; j < workbook.NumberOfSheets; j++)
                    {
                        ISheet sheet = workbook.GetSheetAt(j);
                        // LastRowNum is the zero-based index of the last row, hence <=. Rows never
                        // written return null from GetRow and are skipped.
                        for (int i = 0; i <= sheet.LastRowNum; i++)
                        {
                            IRow sheetRow = sheet.GetRow(i);
                            if (sheetRow != null)
                            {
                                // LastCellNum is one past the last cell index, hence <. It is -1
                                // for a row with no cells, so the loop does not run.
                                for (int cellnum = 0; cellnum < sheetRow.LastCellNum; cellnum++)
                                {
                                    ICell cell = sheetRow.GetCell(cellnum);
                                    if (cell != null)
                                    {
                                        foreach (string key in bookmarks.Keys)
                                        {
                                            // Only string cells are edited; numeric, date and
                                            // formula cells are never changed.
                                            if (cell.CellType == CellType.String)
                                            {
                                                if(cell.ToString().Contains(key))
                                                {
                                                    // Each key works on the text left by earlier keys,
                                                    // so a value that itself contains a later key is
                                                    // replaced again. Every occurrence of the key in the
                                                    // cell is replaced.
                                                    cell.SetCellValue(cell.ToString().Replace(key, bookmarks[key]));
                                                }
                                            }
                                         
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // FileMode.Create overwrites an existing target. The template stream was
                    // opened read-only, so the template itself is unchanged.
                    using (FileStream outfile = new FileStream(targetFilePath, FileMode.Create))
                    {
                        workbook.Write(outfile);
                        workbook.Close();
                        stream.Close();
                        outfile.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// 将Excel文件转为 DataTable 类型
        /// </summary>
        /// <param name="excelPath"></param>
        /// <returns></returns>
        public static DataTable ExcelToDataTable(string excelPath)
        {
            DataTable table = new DataTable();
            using (FileStream stream = new FileStream(excelPath,
                                  FileMode.Open, FileAccess.Read))
            {
                IWorkbook workbook = null;
                string extension = Path.GetExtension(excelPath);
                if (extension.Equals(".xls"))
                {
                    workbook = new HSSFWorkbook(stream);
                }
                else
                {
                    workbook = new XSSFWorkbook(stream);
                }
                // Only the first sheet is read. Row 0 sets the column count and must exist, or
                // GetRow(0) returns null and the call fails. Row 0 is also added as an ordinary
                // data row, not used as headers.
                ISheet sheet = workbook.GetSheetAt(0);
                int columnCount = sheet.GetRow(0).LastCellNum;
                Dictionary<string, int> columnNameCounts = new Dictionary<string, int>();

                for (int j = 0; j < columnCount; j++)
                {
                    // Columns are named by position, e.g. a three-cell first row gives Columns0,
                    // Columns1 and Columns2. Cells beyond this count in later rows are dropped.
                    table.Columns.Add(new DataColumn("Columns" + j.ToString()));
                }
                for (int i = 0; i <= sheet.LastRowNum; i++)
                {
                    IRow sheetRow = sheet.GetRow(i);
                    // A row is added even when the sheet row is missing, leaving an empty DataRow
                    // so table index i matches sheet row i.
                    DataRow row = table.NewRow();
                    if (sheetRow != null)
                    {
                        for (int j = 0; j < columnCount; j++)
                        {
                            // Cells are stored as their ToString() text, so every column holds
                            // strings.
                            if (sheetRow.GetCell(j) != null)
                                row[j] = sheetRow.GetCell(j).ToString();
                        }
                    }
                    table.Rows.Add(row);
                }
                return table;
            }
        }
        /// <summary>
        /// Returns the name on first use and records a count of 1. Repeats get the incremented
        /// count appended, e.g. three calls with Name return Name, Name2, Name3.
        /// </summary>
        private static string GetUniqueColumnName(string columnName, Dictionary<string, int> columnNameCounts)
        {
            if (!columnNameCounts.ContainsKey(columnName))
            {
                columnNameCounts[columnName] = 1;
                return columnName;
            }
            else
            {
                int count = columnNameCounts[columnName];
                columnNameCounts[columnName] = count + 1;
                return string.Format("{0}{1}", columnName, count + 1);
            }
        }
    }
}
