using UnityEngine;

/// <summary>
/// Scrolls content sideways until the item SetPoint names (content's child named by its index)
/// sits on tagpoint, the centre mark.
/// </summary>
public class ScrollbarItemCenter : MonoBehaviour
{
    public Transform content;
    public Transform tagpoint;
    public float speed = 10f;
    Transform target;

    void Start()
    {
        if (tagpoint == null)
        {
            tagpoint = transform.FindChild("tagpoint");
        }
    }

    public void SetPoint(int index)
    {
        target = content.FindChild(index.ToString());
    }

    void Update()
    {
        if (target == null || tagpoint == null)
        {
            return;
        }
        float dx = tagpoint.position.x - target.position.x;
        if (Mathf.Abs(dx) > 1f)
        {
            dx *= Mathf.Min(1f, speed * Time.deltaTime);
        }
        else
        {
            target = null;
        }
        content.position += new Vector3(dx, 0, 0);
    }
}
