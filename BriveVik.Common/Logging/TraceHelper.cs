using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// Writes errors and information to the trace listeners (e.g. the LogFileTraceListener);
    /// DisplayError also shows a message box. The bool "details" of TraceError/DisplayError writes
    /// the whole exception (type, message, stack trace) to the trace instead of its message only.
    /// TraceError never shows anything: callers trace from worker threads and per address.
    /// </summary>
    public static class TraceHelper
    {
        public static void TraceError(Exception ex)
        {
            TraceError(null, ex, false);
        }

        public static void TraceError(Exception ex, bool details)
        {
            TraceError(null, ex, details);
        }

        public static void TraceError(string message)
        {
            TraceError(message, null, false);
        }

        public static void TraceError(string message, Exception ex)
        {
            TraceError(message, ex, false);
        }

        public static void TraceError(string message, Exception ex, bool details)
        {
            Trace.TraceError(Format(message, ex, details));
        }

        public static void TraceInformation(string message)
        {
            Trace.TraceInformation(message);
        }

        /// <summary>
        /// Traces the message followed by data, when given.
        /// </summary>
        public static void TraceInformation(string message, object data)
        {
            Trace.TraceInformation(data == null ? message : message + " " + data);
        }

        /// <summary>
        /// Shows the whole exception in a message box and traces it.
        /// </summary>
        public static void DisplayError(Control owner, Exception ex)
        {
            DisplayError(owner, ex, null, true);
        }

        public static void DisplayError(Control owner, Exception ex, bool details)
        {
            DisplayError(owner, ex, null, details);
        }

        public static void DisplayError(Control owner, Exception ex, string message)
        {
            DisplayError(owner, ex, message, false);
        }

        /// <summary>
        /// Shows message (or, without one, the exception) in a message box titled "Fehler" and
        /// traces message and exception.
        /// </summary>
        public static void DisplayError(Control owner, Exception ex, string message, bool details)
        {
            TraceError(message, ex, details);
            string text = message;
            if (string.IsNullOrEmpty(text))
                text = ex == null ? "Unbekannter Fehler!" : (details ? ex.ToString() : ex.Message);
            if (owner != null && !owner.IsDisposed)
                MessageBox.Show(owner, text, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                MessageBox.Show(text, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private static string Format(string message, Exception ex, bool details)
        {
            if (ex == null)
                return message ?? "";
            string exText = details ? ex.ToString() : ex.GetType().Name + ": " + ex.Message;
            return string.IsNullOrEmpty(message) ? exText : message + " " + exText;
        }
    }
}
