/*
 * Deactivates its own GameObject when OnAnimationEnd is called; Start and Update do nothing.
 */
using UnityEngine;

public class AnimationCtrl : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }

    void OnAnimationEnd()
    {
        gameObject.SetActive(false);
    }
}
