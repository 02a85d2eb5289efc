/*
 * Switches the shared Language when a dropdown changes: index 0 picks "chinese", 1 picks
 * "english", and any other index does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetLanguage : MonoBehaviour
{
    public Dropdown dd;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Change()
    {
        switch (dd.value)
        {
            case 0:
                // ChangeLanguage applies a cached pack at once, or else queues its download
                // through LanguageManager.
                Language.La.ChangeLanguage("chinese");
                break;
            case 1:
                Language.La.ChangeLanguage("english");
                break;
            default:
                break;
        }
    }
}
