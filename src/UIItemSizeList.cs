/*
 * Each frame, shrinks the listed children by their horizontal distance from parent, with scale 1 -
 * distance/sizeLimit: 100 units away with the 500 default gives 0.8. Children at or beyond
 * sizeLimit keep their last scale, and null entries are skipped.
 */
using UnityEngine;

public class UIItemSizeList : MonoBehaviour {

    public Transform[] childs_trans;
    public Transform parent;
    public float sizeLimit = 500.0f;
    float size;
    void Update () {
        if (childs_trans.Length > 0)
        {
            for (int i = 0; i < childs_trans.Length; i++)
            {
                if (childs_trans[i] != null)
                {
                    size = Mathf.Abs(childs_trans[i].position.x - parent.position.x);
                    if (size < sizeLimit)
                    {
                        childs_trans[i].localScale = new Vector3(1.0f-size/ sizeLimit, 1.0f - size / sizeLimit, 1.0f);
                    }
                }
            }
        }

	}
}
