/*
 * Checks that the `Log` calls write files under the current directory: `Log.Exception` creates a
 * new report in the errors folder, and `Log.Date` adds lines to log.txt. Both tests read the real
 * folder, so they must tell their own output apart from files left by earlier runs.
 */
using System;
using System.IO;
using System.Linq;
using WeldeTia.Enums;
using Xunit;

namespace WeldeTia.Tests
{
    public class LogTests
    {
        [Fact]
        public void ExceptionReportHoldsEveryInnerExceptionIndented()
        {
            string errors = Path.Combine(Environment.CurrentDirectory, "errors");
            // Records the files already there, so the `Except` below leaves only reports written
            // during this test.
            var before = Directory.Exists(errors) ? Directory.GetFiles(errors) : new string[0];

            Log.Exception(new InvalidOperationException("vonkajšia", new ArgumentException("vnútorná", new FormatException("najhlbšia"))));

            // `Single` fails the test if no new report, or more than one, holds the outer message.
            string report = Directory.GetFiles(errors).Except(before).Single(x => File.ReadAllText(x).Contains("vonkajšia"));
            string[] lines = File.ReadAllLines(report);
            // Deleted before the asserts, so a failing assert still leaves no report behind.
            File.Delete(report);
            Assert.Equal("--------MESSAGE--------", lines[2]);
            Assert.Equal("vonkajšia", lines[3]);
            // Each inner level is expected four more spaces to the right: the first inner
            // exception at four, the one inside it at eight.
            Assert.Contains("    --------INNER EXCEPTION--------", lines);
            Assert.Contains("    vnútorná", lines);
            Assert.Contains("        --------INNER EXCEPTION--------", lines);
            Assert.Contains("        najhlbšia", lines);
        }

        [Fact]
        public void StartIsAppendedToTheStartLog()
        {
            string log = Path.Combine(Environment.CurrentDirectory, "log.txt");
            // log.txt survives between runs, so the check counts growth rather than total lines.
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;

            Log.Date(LogType.Startup);
            Log.Date(LogType.Startup);

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(before + 2, lines.Length);
            Assert.StartsWith("Startup - ", lines.Last());
        }
    }
}
