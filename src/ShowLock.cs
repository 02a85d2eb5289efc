/*
 * Each frame after movement, aims a lock-on indicator from StartObj at TargetObj, and hides it
 * when the target is missing or inactive.
 */
using UnityEngine;

public class ShowLock : MonoBehaviour {

	public Transform StartObj;
	public Transform TargetObj;
	public bool isLocking;
	public GameObject obj;
	public Transform targetba;
	public Transform[] items;
	int len;
	void Start () {
		len = items.Length;
	}
	
	Vector3 targetpoint;
	void LateUpdate(){
		if(TargetObj == null || TargetObj.gameObject.activeSelf == false){
			isLocking =  false;
			obj.SetActive(false);
		}else{
			obj.SetActive(true);
			isLocking =  true;
			targetpoint = new Vector3(TargetObj.position.x,transform.position.y,TargetObj.position.z);
			StartObj.LookAt(targetpoint);
			targetba.position = targetpoint;
			for (int i = 0; i < len; i++)
			{
				// Items are spaced evenly from StartObj: with four items they sit at 0, 1/4, 1/2
				// and 3/4 of the way to the target.
				items[i].position = StartObj.position + (targetpoint - StartObj.position)/len*i;
			}
		}

	}
}
