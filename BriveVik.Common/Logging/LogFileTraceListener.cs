using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BriveVik.Common.Logging
{
    /// <summary>
    /// Trace listener that appends every line, prefixed with a time stamp, to a log file as soon as it is traced.
    /// </summary>
    public class LogFileTraceListener : TraceListener
    {
        private readonly object m_Lock = new object();
        private readonly StreamWriter m_Writer;
        private bool m_AtLineStart = true;

        /// <summary>
        /// Logs to "&lt;exe name&gt;.log" in a folder of that name below the user's local application data.
        /// </summary>
        public LogFileTraceListener()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Path.GetFileNameWithoutExtension(ExecutablePath), Path.GetFileNameWithoutExtension(ExecutablePath) + ".log"))
        {
        }

        public LogFileTraceListener(string filename)
        {
            Filename = Path.GetFullPath(filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Filename));
            m_Writer = new StreamWriter(new FileStream(Filename, FileMode.Append, FileAccess.Write, FileShare.ReadWrite));
        }

        /// <summary>
        /// Path of the program's executable (the entry assembly).
        /// </summary>
        public static string ExecutablePath
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.Location : Application.ExecutablePath;
            }
        }

        public string Filename { get; private set; }

        public override void Write(string message)
        {
            lock (m_Lock)
            {
                if (m_AtLineStart)
                    m_Writer.Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " ");
                m_Writer.Write(message);
                m_AtLineStart = false;
            }
        }

        public override void WriteLine(string message)
        {
            lock (m_Lock)
            {
                Write(message);
                m_Writer.WriteLine();
                m_Writer.Flush();
                m_AtLineStart = true;
            }
        }

        public override void Flush()
        {
            lock (m_Lock)
                m_Writer.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                lock (m_Lock)
                    m_Writer.Dispose();
            base.Dispose(disposing);
        }
    }
}
