using System.IO;

namespace CYVANO.Common.Loaders
{
    /// <summary>
    /// A file found in the local cache.
    /// </summary>
    public class CachedFileResult
    {
        public FileInfo fileInfo;

        public CachedFileResult(FileInfo fileInfo)
        {
            this.fileInfo = fileInfo;
        }
    }
}
