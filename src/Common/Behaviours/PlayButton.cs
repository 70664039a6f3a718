/*
 * Shows a play-button state. The mode setter stores a new PlayMode and calls UpdateState only when
 * the value changes. Update reads the mode every frame to tint the play image and spin the three
 * loader images.
 */
using UnityEngine;
using UnityEngine.UI;
using CYVANO.Common.Components;

namespace CYVANO.Common.Behaviours
{
    public class PlayButton : BaseComponent
    {
        public Image playImage = null;
        public Image loaderImage1 = null;
        public Image loaderImage2 = null;
        public Image loaderImage3 = null;
        private PlayMode currentMode;

        public PlayMode mode
        {
            get
            {
                return currentMode;
            }
            set
            {
                if (currentMode == value) { return; }
                currentMode = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Only fields left unassigned are looked up, so inspector assignments take priority. Each
        /// named child must exist, because Find's result is used directly.
        /// </summary>
        void Awake()
        {
            if (playImage == null) { playImage = this.transform.Find("PlayImage").GetComponent<Image>(); }
            if (loaderImage1 == null) { loaderImage1 = this.transform.Find("LoaderImage1").GetComponent<Image>(); }
            if (loaderImage2 == null) { loaderImage2 = this.transform.Find("LoaderImage2").GetComponent<Image>(); }
            if (loaderImage3 == null) { loaderImage3 = this.transform.Find("LoaderImage3").GetComponent<Image>(); }
        }

        void UpdateState()
        {
        }

        void Update()
        {
            if (mode == PlayMode.NONE)
            {
                // Alpha 0 hides the play image without disabling it. LOADING never touches the
                // colour, so it keeps whatever the previous mode set.
                this.playImage.color = new Color32(255, 255, 255, 0);
            }

            if (mode == PlayMode.LOADING)
            {
                // Rotates at 50 degrees per second in the negative z direction, about 0.83 degrees
                // per frame at 60 fps.
                RotateLoaderBars(Time.deltaTime * -50);
            }

            if (mode == PlayMode.READY)
            {
                this.playImage.color = new Color32(255, 255, 255, 255);
            }

            if (mode == PlayMode.PAUSED)
            {
                this.playImage.color = new Color32(0, 0, 255, 255);
                RotateLoaderBars(Time.deltaTime * -50);
            }
        }

        private void RotateLoaderBars(float speed)
        {
            this.loaderImage1.rectTransform.Rotate(0, 0, speed);
            this.loaderImage2.rectTransform.Rotate(0, 0, speed);
            this.loaderImage3.rectTransform.Rotate(0, 0, speed);
        }
    }

}
