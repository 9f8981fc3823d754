/*
 * Runs the CSV_Opener program's entry point in-process and checks its console messages, including
 * that a UTF-8 file gets a byte order mark prepended to its unchanged bytes. Run swaps Console.Out
 * for a capture writer around each call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xunit;

namespace CSV_Opener.Tests
{
    public class CSVOpnerTests
    {
        /// <summary>
        /// Passes args as the one element of the invoke array, so the entry point receives the
        /// whole string array; trimming drops trailing newlines before comparison.
        /// </summary>
        private static string Run(params string[] args)
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                Assembly.Load("CSV_Opener").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                // Restoring in finally keeps a throwing entry point from leaving later output
                // captured.
                Console.SetOut(previous);
            }
            return output.ToString().Trim();
        }

        [Fact]
        public void FixesFileByPrependingByteOrderMark()
        {
            var path = Path.GetTempFileName();
            var text = Encoding.UTF8.GetBytes("Jürgen;Zürich\n");
            File.WriteAllBytes(path, text);

            Assert.Equal("File was fixed but Excel is not running.", Run(path));

            var fixedBytes = File.ReadAllBytes(path);
            File.Delete(path);
            // The first three bytes must be the UTF-8 byte order mark, and everything after it the
            // original content.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, fixedBytes[..3]);
            Assert.Equal(text, fixedBytes[3..]);
        }

        [Fact]
        public void ReportsMissingArgumentAndMissingFile()
        {
            Assert.Equal("Please specify a CSV filename to fix.", Run());
            // A fresh GUID name makes sure the path does not exist.
            Assert.Equal("File does not exists.", Run(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv")));
        }
    }
}
