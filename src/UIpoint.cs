/*
 * Scales a transform's starting local x by the screen aspect ratio relative to 1.5, keeping y and
 * setting z to 0; at 16:9 (about 1.78), an x of 300 becomes about 356. With isUpdate set, this
 * repeats every frame from the stored original x.
 */
using UnityEngine;

public class UIpoint : MonoBehaviour {
    public Transform RT;
    public bool isUpdate;
    Vector3 oldpoint;
	// Use this for initialization
	void Start () {
        if (RT == null)
        {
            RT = transform;
        }
        oldpoint = RT.localPosition;
        aspect = Screen.width / (Screen.height * 1.0f);
        if (aspect != 1.5f)
        {
            RT.localPosition = new Vector3(oldpoint.x * (aspect / 1.5f), RT.localPosition.y, 0);
        }
    }
    float aspect;
	// Update is called once per frame
	void Update () {
        if (isUpdate)
        {
            aspect = Screen.width / (Screen.height * 1.0f);
            if (aspect != 1.5f)
            {
                RT.localPosition = new Vector3(oldpoint.x * (aspect / 1.5f), RT.localPosition.y,0);
            }
        }
    }
}
