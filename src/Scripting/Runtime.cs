using System;
using System.Diagnostics;
using System.Text;

namespace Quaratia.Scripting
{
    internal static class Runtime
    {
        /// <summary>
        /// Wraps ex in an exception whose message adds a script-style trace after a "Trace:" line:
        /// one "file:line:in `method'" entry per frame of ex, innermost first, or "unknown:" for a
        /// frame without file information.
        /// </summary>
        public static Exception GetWrappedException(Exception ex)
        {
            var message = new StringBuilder(ex.Message).AppendLine().AppendLine("Trace:");
            foreach (StackFrame frame in new StackTrace(ex, true).GetFrames() ?? new StackFrame[0])
            {
                if (frame.GetFileName() == null)
                    message.AppendLine("unknown:");
                else
                    message.AppendLine(frame.GetFileName() + ":" + frame.GetFileLineNumber() + ":in `" + frame.GetMethod().Name + "'");
            }
            return new Exception(message.ToString(), ex);
        }
    }
}
