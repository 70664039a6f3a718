using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// One tab of a TabsController: a Button with a "Title" text child.
    /// </summary>
    public class Tab : MonoBehaviour
    {
        public void SetTitle(string title)
        {
            transform.Find("Title").GetComponent<Text>().text = title;
        }
    }
}
