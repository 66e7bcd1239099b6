/*
 * Adds itself to the global trace listeners when built and removes itself on Dispose, so it must
 * be disposed, as the using blocks do, or later traces keep reaching it. Text is appended and read
 * under a lock on the buffer.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace HartDtm.Tests
{
    /// <summary>
    /// Collects what is written to the trace listeners while it is alive.
    /// </summary>
    internal sealed class TraceCapture : TraceListener
    {
        private readonly StringBuilder _Text = new StringBuilder();

        public TraceCapture()
        {
            Trace.Listeners.Add(this);
        }

        public string Text
        {
            get { lock (_Text) { return _Text.ToString(); } }
        }

        public override void Write(string message)
        {
            lock (_Text) { _Text.Append(message); }
        }

        public override void WriteLine(string message)
        {
            Write(message + Environment.NewLine);
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
