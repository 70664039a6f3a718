using UnityEngine;

namespace CYVANO
{
    /// <summary>
    /// Maintenance notice: shown while the server reports maintenance, hidden when loading goes on.
    /// </summary>
    public class MaintenancePanel : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
