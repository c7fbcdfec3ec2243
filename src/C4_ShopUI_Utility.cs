/*
 * Shared layout helpers: row y positions from a 316-unit row height, and a fixed-rectangle check
 * for positions.
 */
using UnityEngine;

public class C4_ShopUI_Utility 
{
    public const int DEFAULT_ROWHEIGHT = 316;

    public static int GetWorldHeight(int rowIndex, int overrideRowHeight = C4_ShopUI_Utility.DEFAULT_ROWHEIGHT)
    {
        // Row 0 is at 622 and each row is one height lower, so row 3 is at 622 - 948 = -326.
        return 622 - (rowIndex * overrideRowHeight);
    }

    public static bool isInsideScreen(Vector3 position)
    {
        // Edges count as inside: x from -1910 to 1910 and y from -300 to 1080.
        if(position.x < -1910|| position.x > 1910) return false;
        if(position.y < -300 || position.y > 1080) return false;

        return true;
    }
}
