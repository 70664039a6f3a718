// Stand-in for the RSG promise library (1.x API): argument of Promise.UnhandledException.
using System;

namespace RSG
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
