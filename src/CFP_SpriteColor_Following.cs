/*
 * Copies source's color to sp, but only on frames where it differs from the last copied value.
 */
using UnityEngine;

public class CFP_SpriteColor_Following : MonoBehaviour {
    public SpriteRenderer source;
    public SpriteRenderer sp;

    Color c = new Color(0.465f, 0.645f, 0.654f);

    private void Update() {
        if(source.color != c) {
            c = source.color;
            sp.color = c;
        }
    }
}
