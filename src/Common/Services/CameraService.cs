using UnityEngine;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// The device camera's feed for the AR view, with the rotation and mirroring that turn it
    /// upright.
    /// </summary>
    public class CameraService : Singleton<CameraService>
    {
        private WebCamTexture webCamTexture;

        public override void Awake()
        {
            base.Awake();
            webCamTexture = new WebCamTexture();
        }

        public void Capture()
        {
            webCamTexture.Play();
        }

        public void Pause()
        {
            webCamTexture.Pause();
        }

        public float GetRotation()
        {
            return -webCamTexture.videoRotationAngle;
        }

        public Vector3 GetScale()
        {
            return new Vector3(1f, webCamTexture.videoVerticallyMirrored ? -1f : 1f, 1f);
        }

        public Texture GetTexture()
        {
            return webCamTexture;
        }
    }
}
