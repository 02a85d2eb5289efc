/*
 * Plays the Animator state animName on layer 0 each time the object is enabled, and caches the
 * Animator on first use.
 */
using UnityEngine;

public class TXAnim : MonoBehaviour {
    public string animName = string.Empty;
    Animator Anim;
    void OnEnable()
    {
       
        if(Anim == null){
            Anim = transform.GetComponent<Animator>();
        }
         
        Anim.Play(animName, 0);
    }
}
