/*
 * Shapes a UI ball in a scrolling row: every LateUpdate it lowers and shrinks the ball by its
 * horizontal distance from a tagpoint transform. Start fills in missing references, hooks the
 * button and loads a sprite named after the parent object from the pics asset bundle, falling back
 * to ball_0. A click passes the parent's name, parsed as an int, to the enclosing
 * ScrollbarItemCenter.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallItemStatus : MonoBehaviour
{

    public RectTransform RT;
    public Transform tagpoint;
    public Image ballimage;
    public float pointY = 1.5f;
    public float MaxY = 60;
    public float size = 0.05f;
    public float maxSize = 2.6f;
    float sizeLimit;
    public Button buttonItem;
    void Start()
    {
        if (RT == null)
        {
            RT = transform.GetComponent<RectTransform>();
        }
        if (tagpoint == null)
        {
            tagpoint = transform.parent.parent.parent.FindChild("tagpoint");
        }
        if (buttonItem != null)
        {
            buttonItem.onClick.AddListener(OnClickThis);
        }
        var tagSprite = AssetsBundleControl.AssetsDic["pics"].LoadAsset("ball_" + transform.parent.name, typeof(Sprite));
        if (tagSprite == null)
        {
            tagSprite = AssetsBundleControl.AssetsDic["pics"].LoadAsset("ball_0", typeof(Sprite));
        }
        ballimage.sprite = tagSprite as Sprite;
    }
    void OnClickThis()
    {
        // int.Parse throws if the parent's name is not an integer.
        transform.GetComponentInParent<ScrollbarItemCenter>().SetPoint(int.Parse(transform.parent.name));
        Debug.Log("name:" + transform.parent.name);
    }
    void LateUpdate()
    {
        if (tagpoint == null)
        {
            return;
        }
        // Example with the defaults: 20 units from tagpoint gives scale 2.6 - 20 * 0.05 = 1.6 and
        // local y 60 - 20 * 1.5 = 30; from 52 units on, the scale is clamped to 0.
        sizeLimit = maxSize - Mathf.Abs(RT.position.x - tagpoint.position.x) * size;
        if (sizeLimit < 0)
        {
            sizeLimit = 0;
        }
        RT.localPosition = new Vector3(RT.localPosition.x, MaxY - Mathf.Abs(RT.position.x - tagpoint.position.x) * pointY, 0);
        RT.localScale = new Vector3(sizeLimit, sizeLimit, 0);
    }
}
