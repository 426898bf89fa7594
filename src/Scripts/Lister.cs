/*
 * Rebuilds a UI list of the levels saved in Folder. Old entries are destroyed, the parent is
 * resized to fit the rows, and one prefab instance is created per name. Each instance gets its
 * name, folder and this lister, so it can trigger a relist. Entries are placed in rows of Columns
 * items.
 */
using UnityEngine;

public class Lister : MonoBehaviour
{
    public RectTransform ListingParent;
    public string Folder = "EditorLevels";
    public float Spacer = 25;
    public int Columns = 1;
    public float ColumnSpacer = 25;
    public GameObject ListingPrefab;

    public void list()
    {
        foreach (Transform ChildTransform in ListingParent)
        {
            Destroy(ChildTransform.gameObject);
        }

        // The prefab's own size drives both the spacing and the parent height.
        float height = ListingPrefab.GetComponent<RectTransform>().sizeDelta.y;
        float width = ListingPrefab.GetComponent<RectTransform>().sizeDelta.x;
        string[] Names = SaveManager.LocalLevelNames(Folder);
        int length = Names.Length;
        // Rows are the name count divided by Columns, rounded up. For example, 5 names in 2
        // columns with Spacer 25 and height 30 give 3 rows, so the height is 25 + 55 × 3 = 190.
        ListingParent.sizeDelta = new Vector2(ListingParent.sizeDelta.x, Spacer + (Spacer + height) * Mathf.CeilToInt(length / (float)Columns));
        int nameindex = 0;
        int column = 1;
        foreach (string str in Names)
        {
            Listing listing = Instantiate(ListingPrefab).GetComponent<Listing>();
            listing.LevelName = str;
            listing.Set();
            listing.gameObject.name = ListingPrefab.name + ": " + str;
            listing.transform.SetParent(ListingParent, false);
            listing.lister = this;
            listing.FolderName = Folder;

            RectTransform rect = listing.GetComponent<RectTransform>();
            // With one column only y is set, and x keeps the prefab's horizontal anchoring.
            if (Columns == 1)
            {
                rect.anchoredPosition = new Vector3(rect.anchoredPosition.x, -Spacer - height / 2 - (height + Spacer) * nameindex);
                nameindex++;
            }
            else
            {
                // Columns up to Columns/2 (integer division) anchor top-left and count from the
                // left edge. The rest anchor top-right and count from the right edge. With 3
                // columns, column 1 is on the left and columns 2 and 3 are on the right.
                if (column <= Columns / 2)
                {
                    rect.anchorMin = new Vector2(0, 1);
                    rect.anchorMax = new Vector2(0, 1);

                    rect.anchoredPosition = new Vector3(ColumnSpacer + width/2  + (width + Spacer)*(column-1), -Spacer - height / 2 - (height + Spacer) * nameindex);
                    
                }
                else
                {
                    rect.anchorMin = new Vector2(1, 1);
                    rect.anchorMax = new Vector2(1, 1);

                    rect.anchoredPosition = new Vector3(-ColumnSpacer - width / 2  - (width + Spacer)*(Columns-column), -Spacer - height / 2 - (height + Spacer) * nameindex);
                }
                // After the last column, the count wraps to the first column of the next row.
                column++;
                if (column > Columns)
                {
                    column = 1;
                    nameindex++;
                }
            }
        }
    }
}
