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
    }
}
