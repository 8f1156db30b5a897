/*
 * Writes exception reports and dated event lines to files under the current directory. Exception
 * creates an errors folder if needed and builds a report in a StringBuilder: the outer exception's
 * stack trace, message and source with no indent, then each inner exception in turn, indented four
 * more spaces per level. Date appends a line of the form type, dash, local time to log.txt, and
 * any failure while writing is reported through Exception.
 */
using System;
using System.IO;
using System.Text;
using WeldeTia.Enums;

namespace WeldeTia
{
    public class Log
    {
        private static readonly int IndentSize = 4;
        public static void Exception(Exception e)
        {
            // The path ends in a separator so the file name can be joined to it directly.
            string dir = string.Format("{0}{1}errors{1}", Environment.CurrentDirectory, Path.DirectorySeparatorChar);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            StringBuilder sb = new StringBuilder();
            string indent = GetIndentation(0);
            AppendStackTrace(e.StackTrace, indent, ref sb);
            AppendMessage(e.Message, indent, ref sb);
            AppendSource(e.Source, indent, ref sb);
            AppendInnerException(e.InnerException, 1, ref sb);
            // The name is only precise to the second, so a second exception in the same second
            // is appended to the earlier report. Underscores stand in for colons, which Windows
            // file names cannot contain.
            File.AppendAllText(dir + DateTime.Now.ToString("yyyy.MM.dd HH_mm_ss") + ".log", sb.ToString());
        }
        public static void Date(LogType type)
        {
            try
            {
                string log = string.Format("{0}{1}log.txt", Environment.CurrentDirectory, Path.DirectorySeparatorChar);
                if (File.Exists(log) == false)
                {
                    // Disposing the returned stream releases the file handle before AppendAllText
                    // opens the file.
                    File.Create(log).Dispose();
                }
                File.AppendAllText(log, string.Format("{0} - {1}{2}", type.ToString(), DateTime.Now.ToString(), Environment.NewLine));
            }
            catch (Exception e)
            {
                Exception(e);
            }
        }

        private static void AppendStackTrace(string stackTrace, string indentation, ref StringBuilder sb)
        {
            sb.AppendLine(indentation + "--------STACKTRACE--------");
            // A null stack trace, as on an exception that was never thrown, leaves only the
            // indentation on the line.
            sb.AppendLine(indentation + stackTrace?.TrimStart());
        }

        private static void AppendMessage(string message, string indentation, ref StringBuilder sb)
        {
            sb.AppendLine(indentation + "--------MESSAGE--------");
            sb.AppendLine(indentation + message?.TrimStart());
        }

        private static void AppendSource(string source, string indentation, ref StringBuilder sb)
        {
            sb.AppendLine(indentation + "--------SOURCE--------");
            sb.AppendLine(indentation + source?.TrimStart());
        }

        private static void AppendInnerException(Exception innerException, int indentLevel, ref StringBuilder sb)
        {
            if (innerException != null)
            {
                string indent = GetIndentation(indentLevel);
                sb.AppendLine(indent + "--------INNER EXCEPTION--------");
                AppendStackTrace(innerException.StackTrace, indent, ref sb);
                AppendMessage(innerException.Message, indent, ref sb);
                AppendSource(innerException.Source, indent, ref sb);
                // Each deeper inner exception adds one level, so the second one down is indented
                // eight spaces.
                AppendInnerException(innerException.InnerException, indentLevel + 1, ref sb);
            }
        }

        private static string GetIndentation(int indentLevel)
        {
            // For example, level 2 gives 2 × 4 = 8 spaces, and level 0 gives an empty string.
            return new string(' ', indentLevel * IndentSize);
        }
    }
}
