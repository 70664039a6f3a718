using UnityEngine;
using UnityEngine.UI;

using CYVANO.Common.Components;

/// <summary>
/// Used to size a prefab containing an image grid dynamically, makes use of Vertical Layout Group and Content Size Fitter
/// Make sure you add The Content Size Fitter and Layout Element to your prefab if it hasn't already been set up
/// Also create a vertical layout group if you want any padding at the start and end of the prefab
/// </summary>
public class DynamicLayoutElement : MonoBehaviour
{
    public RectTransform gridRect;
    public GridLayoutGroup gridLayoutGroup;
    public LayoutElement layoutElement;
    public float paddingBottom;

    private int numColumns = 4;

    private Vector2 elementSize = new Vector2(85.5f, 85.5f);
    private RectTransform rootPage;

    private void Awake()
    {
        gridRect = transform.Find("CategoryHeader").GetComponent<RectTransform>();
        gridLayoutGroup = transform.Find("Grid").GetComponent<GridLayoutGroup>();
        layoutElement = transform.GetComponent<LayoutElement>();
        // The column count comes from the grid's constraint count, replacing the default of 4.
        this.numColumns = gridLayoutGroup.constraintCount;

        rootPage = GetRootPage(transform.parent);
    }

    /// <summary>
    /// Walks up the parents to the first object with a Page component; returns null if none exists.
    /// </summary>
    RectTransform GetRootPage(Transform tf)
    {
        if (tf == null) { return null; };
        var section = tf.GetComponent<Page>();
        if (section == null)
        {
            return GetRootPage(tf.parent);
        }
        else
        {
            return section.GetComponent<RectTransform>();
        }
    }

    void Start()
    {
        this.CalculateCellSize();
        this.CalculatePreferredHeight();
    }

    void CalculateCellSize()
    {
        // Without an enclosing Page the cell size is left as authored.
        if (rootPage == null) { return; }

        float exclusiveWidth = 20f;    // don't know why not the same as page padding, 15px each side
        float totalWidth = rootPage.rect.width - exclusiveWidth;
        // Spacing only exists between columns, so n columns have n-1 gaps.
        float usableWidth = totalWidth - gridLayoutGroup.spacing.x * (this.numColumns - 1);
        // The authored cell aspect ratio is kept while the width is changed.
        float ratio = gridLayoutGroup.cellSize.x / gridLayoutGroup.cellSize.y;
        // E.g. 360 usable width, 4 columns and a 1:1 ratio give 90x90 cells.
        this.elementSize = new Vector2(usableWidth / this.numColumns, usableWidth / this.numColumns / ratio);

        gridLayoutGroup.cellSize = this.elementSize;
    }

    public void CalculatePreferredHeight()
    {
        // Rows round up so a partial last row still counts, e.g. 9 items in 4 columns give 3 rows.
        var numRows = Mathf.CeilToInt((float)gridLayoutGroup.transform.childCount / this.numColumns);
        // Each row adds one spacing, including the last.
        var totalGridHeight = Mathf.CeilToInt(numRows * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y));
        // PADDING IS HARD CODED
        layoutElement.minHeight = layoutElement.preferredHeight = totalGridHeight + 40;
    }
}
