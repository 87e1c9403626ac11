using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BatchEditDoc
{
    static class Program
    {
        /// <summary>
        /// Hands the job named by the first argument to the helper that does it.
        /// </summary>
        internal static int Main(string[] args)
        {
            switch (Arg(args, 0))
            {
                case "GenerateWord":
                    WordHelper.GenerateWord(Arg(args, 1), Arg(args, 2), null, Pairs(args));
                    return 0;
                case "GenerateExcel":
                    ExcelHelper.GenerateExcel(Arg(args, 1), Arg(args, 2), Pairs(args));
                    return 0;
                case "ExcelToDataTable":
                    foreach (DataRow row in ExcelHelper.ExcelToDataTable(Arg(args, 1)).Rows)
                    {
                        Console.WriteLine(string.Join("\t", row.ItemArray));
                    }
                    return 0;
                case "Print":
                    PrintHelper.Print(Arg(args, 1));
                    return 0;
                case "PrintWord":
                    Console.WriteLine(PrintHelper.PrintWord(Arg(args, 1), Name(args, 2), Flag(args, 3), Flag(args, 4), Number(args, 5), Number(args, 6), Name(args, 7)));
                    return 0;
                case "PrintPDF":
                    Console.WriteLine(PrintHelper.PrintPDF(Arg(args, 1), Name(args, 2), Flag(args, 3), Flag(args, 4), Number(args, 5), Number(args, 6), Name(args, 7)));
                    return 0;
                case "PrintImage":
                    Console.WriteLine(PrintHelper.PrintImage(Arg(args, 1)));
                    return 0;
                case "PrintBlank":
                    PrintHelper.PrintBlank();
                    return 0;
                case "PrintInterval":
                    PrintHelper.PrintInterval(Arg(args, 1));
                    return 0;
            }
            Console.Error.WriteLine("usage: BatchEditDoc.exe GenerateWord|GenerateExcel|ExcelToDataTable|Print|PrintWord|PrintPDF|PrintImage|PrintBlank|PrintInterval [arguments]");
            return 1;
        }

        /// <summary>
        /// The argument at index, or null when it is missing.
        /// </summary>
        static string Arg(string[] args, int index)
        {
            return index < args.Length ? args[index] : null;
        }

        /// <summary>
        /// A printer or paper name; '-' stands for null.
        /// </summary>
        static string Name(string[] args, int index)
        {
            return Arg(args, index) == "-" ? null : Arg(args, index);
        }

        /// <summary>
        /// A true/false argument, false when it is missing.
        /// </summary>
        static bool Flag(string[] args, int index)
        {
            return Arg(args, index) != null && bool.Parse(Arg(args, index));
        }

        /// <summary>
        /// A page number, 0 when it is missing.
        /// </summary>
        static int Number(string[] args, int index)
        {
            return Arg(args, index) != null ? int.Parse(Arg(args, index)) : 0;
        }

        /// <summary>
        /// The key=value pairs after the third argument, each split at its first '='.
        /// </summary>
        static Dictionary<string, string> Pairs(string[] args)
        {
            return args.Skip(3).Select(pair => pair.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }
    }
}
