/*
 * Prepends a UTF-8 byte order mark to the CSV file named by the first argument, then opens the
 * file in Excel if Excel's COM class is registered. Main rewrites the file and does the check.
 * OpenMicrosoftExcel starts a hidden automation instance only to find the running EXCEL
 * executable's path, then launches that executable with the file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace CSV_Opener
{
    internal class CSVOpner
    {
        private static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                var filename = args[0];

                if (File.Exists(filename))
                {
                    var bom = new byte[] { 0xEF, 0xBB, 0xBF };
                    // Decoding the three bytes gives the single character U+FEFF, which
                    // WriteAllText's UTF-8 encoding writes back as those same bytes at the file
                    // start.
                    var bomStr = Encoding.UTF8.GetString(bom);
                    var content = File.ReadAllText(filename);
                    // ReadAllText drops a mark already there, so a second run still leaves one.
                    File.WriteAllText(filename, bomStr + content);

                    // A non-null type only shows that the Excel.Application ProgID is registered;
                    // no Excel process is started by this check.
                    var excelInstalled = Type.GetTypeFromProgID("Excel.Application") != null;

                    if (excelInstalled)
                    {
                        OpenMicrosoftExcel(filename);
                    }
                    else
                    {
                        Console.WriteLine("File was fixed but Excel is not running.");
                    }
                }
                else
                {
                    Console.WriteLine("File does not exists.");
                }
            }
            else
            {
                Console.WriteLine("Please specify a CSV filename to fix.");
            }
        }

        private static void OpenMicrosoftExcel(string filename)
        {
            var excel = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));

            var excelPath = "";
            // The first process found named EXCEL supplies the executable path used for the launch
            // below.
            foreach (var p in Process.GetProcesses())
                if (p.ProcessName == "EXCEL")
                {
                    excelPath = p.MainModule.FileName;
                    break;
                }

            // The hidden automation instance was only needed for that path: quit and release it.
            excel.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, excel, null);
            Marshal.ReleaseComObject(excel);

            // Quoting the name keeps a path with spaces as one command-line argument.
            Process.Start(new ProcessStartInfo { FileName = excelPath, Arguments = "\"" + filename + "\"" });
        }
    }
}
