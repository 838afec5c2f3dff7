using System;

namespace Dazzle.DB
{
    /// <summary>
    /// Kinds of trace line that are named apart from plain traces.
    /// </summary>
    public enum TraceKind
    {
        NamedEvent
    }

    /// <summary>
    /// Named trace source; writes through System.Diagnostics.Trace, so a caller's listener shows it.
    /// </summary>
    public class Tracer
    {
        public static readonly Tracer AuthMan = new Tracer("AuthMan");

        readonly string name;

        Tracer(string name)
        {
            this.name = name;
        }

        public void AOLogImportantInfo(string message)
        {
            Write("Info", message);
        }

        public void Error(Exception exception, string format, params object[] args)
        {
            Write("Error", string.Format(format, args) + " " + exception);
        }

        public void Error(string format, params object[] args)
        {
            Write("Error", string.Format(format, args));
        }

        public void Trace(string format, params object[] args)
        {
            Write("Trace", string.Format(format, args));
        }

        public void Trace(TraceKind kind, string message)
        {
            Write(kind.ToString(), message);
        }

        /// <summary>
        /// Traces the start of the block now and its end when the result is disposed.
        /// </summary>
        public IDisposable Block(string blockName)
        {
            Write("Block", "Start: " + blockName);
            return new BlockEnd(this, blockName);
        }

        public void UninterestingError(Exception exception, string message)
        {
            Write("UninterestingError", message + " " + exception);
        }

        void Write(string kind, string message)
        {
            System.Diagnostics.Trace.WriteLine(kind + ": " + message, name);
        }

        sealed class BlockEnd : IDisposable
        {
            readonly Tracer tracer;
            readonly string blockName;

            public BlockEnd(Tracer tracer, string blockName)
            {
                this.tracer = tracer;
                this.blockName = blockName;
            }

            public void Dispose()
            {
                tracer.Write("Block", "End: " + blockName);
            }
        }
    }
}
