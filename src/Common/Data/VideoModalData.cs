using System;

namespace CYVANO.Common.Data
{
    /// <summary>
    /// Payload of the "VideoModal": the cached video file and which controls to show.
    /// </summary>
    public class VideoModalData
    {
        public Uri uri;
        public bool showProgressBar;
        public bool showSkipButton;
    }
}
