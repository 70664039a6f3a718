using System;

namespace CYVANO.Common.Loaders
{
    /// <summary>
    /// Payload of the loader events: the item concerned and the chain's progress (0..1).
    /// </summary>
    public class ProgressArgs : EventArgs
    {
        public string path;
        public float totalProgress;

        public ProgressArgs(string path, float totalProgress)
        {
            this.path = path;
            this.totalProgress = totalProgress;
        }

        /// <summary>
        /// Raises a loader event, if it has handlers.
        /// </summary>
        internal static void Raise(EventHandler<ProgressArgs> handler, object sender, string path, float totalProgress)
        {
            if (handler != null) handler(sender, new ProgressArgs(path, totalProgress));
        }
    }
}
