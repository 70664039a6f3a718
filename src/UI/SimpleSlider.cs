using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// A progress bar that is not interactive: the bar image is filled to the progress (0..1).
    /// </summary>
    public class SimpleSlider : MonoBehaviour
    {
        public Image progressBar;

        public float value
        {
            set { SetProgress(value); }
        }

        void Awake()
        {
            progressBar = progressBar != null ? progressBar : transform.Find("ProgressBar").GetComponent<Image>();
        }

        public void SetProgress(float progress)
        {
            progressBar.fillAmount = Mathf.Clamp01(progress);
        }
    }
}
