/*
 * Fills a Word (.docx) template by text replacement with NPOI and saves it as a new file. Each
 * dictionary key is searched for first in the body's top-level paragraphs, then in the paragraphs
 * held directly by each table cell. Matches are replaced with their values before the document is
 * written to fileNameWord.
 */
using NPOI.XWPF.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BatchEditDoc
{
    class WordHelper
    {
        /// <summary>
        ///用NPOI生成word文档
        /// </summary>
        /// <param name="templateFile">模板文件路径</param>
        /// <param name="fileNameWord">生成的word文件名</param>
        /// <param name="fileNamePdf">生成的Ｐdf文件名</param>
        /// <param name="bookmarks">需要修改的内容</param>
        public static void GenerateWord(string templateFile, string fileNameWord,string fileNamePdf, Dictionary<string, string> bookmarks)
        {
            // Any error is rethrown to the caller; fileNamePdf is not used.
            try
            {
                using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))
                {
                    XWPFDocument doc = new XWPFDocument(stream);
                    foreach (var para in doc.Paragraphs)
                    {
                        // The paragraph text is read once, so the Contains check for every key
                        // tests the original text, not text produced by earlier replacements in
                        // this paragraph.
                        string text = para.ParagraphText;
                        foreach (string key in bookmarks.Keys)
                        {
                            if (text.Contains(key))
                            {
                                // A failed replacement for one key is ignored, so the remaining
                                // keys and paragraphs are still processed.
                                try
                                {
                                    para.ReplaceText(key, bookmarks[key]);
                                }
                                catch
                                {

                                }
                            }
                        }
                    }
                    //替换Table中的内容
                    foreach (XWPFTable table in doc.Tables)
                    {
                        foreach (XWPFTableRow row in table.Rows)
                        {
                            foreach (XWPFTableCell cell in row.GetTableCells())
                            {
                                // Only paragraphs held directly by the cell are visited; tables
                                // nested inside a cell are not searched.
                                foreach (XWPFParagraph p in cell.Paragraphs)
                                {
                                    // Same snapshot-then-replace step as for body paragraphs, with
                                    // the same swallowing of replacement errors.
                                    string text = p.ParagraphText;
                                    foreach (string key in bookmarks.Keys)
                                    {
                                        if (text.Contains(key))
                                        {
                                            try
                                            {
                                                p.ReplaceText(key, bookmarks[key]);
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //保存文档
                    using (FileStream outfile = new FileStream(fileNameWord, FileMode.Create))
                    {
                        // FileMode.Create overwrites an existing file. The template stream was
                        // only read, so the template is left as it was.
                        doc.Write(outfile);
                        stream.Close();
                        outfile.Close();
                    }
                }
            }
            catch(Exception ex)
            {
                throw;
            }
        }
    }
}
