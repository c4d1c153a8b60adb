/*
 * Small extension helpers: wrapping a color in a solid fill, writing a multi-part exception report
 * to the console before handing the exception to the platform's handler, and asking the platform
 * services whether a file is read-only.
 */
#region Using Directives

using System;
using System.CodeDom;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Quaratia.Platform.Drawing;

#endregion

namespace Quaratia.Platform
{
    internal static class AxExtentions
    {
        public static SolidFill ToSolidFill(this AxColor c)
        {
            return new SolidFill(c);
        }

        /// <summary>
        /// Builds the report in order: the scripting runtime's wrapped view of the exception, the
        /// exception's own message and stack trace, then each inner exception in turn, numbered
        /// from 0, with its own wrapped view; the text goes to the console, and the original
        /// exception is then passed to AxPlatform.OnThrownException.
        /// </summary>
        public static void ReportException(this Exception ex)
        {
            var sb = new System.Text.StringBuilder();
            try
            {
                var wrapped = Quaratia.Scripting.Runtime.GetWrappedException(ex);
                // A wrapped message whose trace reads "unknown:" is left out, and any failure
                // while wrapping is swallowed so the rest of the report is still written.
                if (!wrapped.Message.Contains("Trace:" + Environment.NewLine + "unknown:"))
                {
                    sb.AppendLine("=== WRAPPED EXCEPTION ==");
                    sb.AppendLine(wrapped.Message);
                    sb.AppendLine(wrapped.StackTrace);
                    sb.AppendLine("=== ======= ========= ==");
                }
            }
            catch
            {
            }

            sb.AppendLine(ex.Message);
            sb.AppendLine(ex.StackTrace);
            var innerEx = ex.InnerException;
            var check = 0;
            while (innerEx != null)
            {
                sb.AppendLine("Inner Exception: " + check);
                sb.AppendLine(innerEx.ToString());
                try
                {
                    var wrapped = Quaratia.Scripting.Runtime.GetWrappedException(innerEx);
                    if (!wrapped.Message.Contains("Trace:" + Environment.NewLine + "unknown:"))
                    {
                        sb.AppendLine("=== Wrapped Inner exception " + check + " ==");
                        sb.AppendLine(wrapped.Message);
                        sb.AppendLine(wrapped.StackTrace);
                        sb.AppendLine("=== ======= ========= ==");
                    }
                }
                catch
                {
                }

                innerEx = innerEx.InnerException;
                check++;
            }

            Console.WriteLine(sb);
            AxPlatform.OnThrownException(ex);
        }

        public static bool IsReadOnly(this FileInfo fileInfo)
        {
            return AxPlatform.PlatformServices.IsFileReadOnly(fileInfo);
        }
    }
}
