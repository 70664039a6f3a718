/*
 * Each frame makes the cells square, sized so columnNumber cells fill the width, e.g. 400 wide and
 * 4 columns give 100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
public class DynamicGridResize : MonoBehaviour
{
    public float width;
    public float columnNumber;
    private void Update()
    {
        width = gameObject.GetComponent<RectTransform>().rect.width;
        Vector2 size = new Vector2(width/columnNumber, width/columnNumber);
        gameObject.GetComponent<GridLayoutGroup>().cellSize = size;
    }
}
}
