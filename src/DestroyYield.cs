/*
 * Each time the object is enabled, waits timer seconds and then deactivates it when hide is set,
 * or destroys it otherwise; disabling cancels the pending wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[AddComponentMenu("FENVEVEX/公用函数/延迟销毁 DestroyYield")]
public class DestroyYield : MonoBehaviour 
{	
	public bool hide;
	public float timer=1;

	void OnEnable()   
	{
		StartCoroutine ("yieldDo");
	}	
	void OnDisable()   
	{		
		StopCoroutine ("yieldDo");
	}
	IEnumerator yieldDo ()
	{
		yield return new WaitForSeconds (timer);
		if (hide)
		{gameObject.SetActive (false);}
		else
		{Destroy (gameObject);}
	}
}
