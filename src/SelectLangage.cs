/*
 * Shows the saved Langage index in a Dropdown and reports changes to Lua.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectLangage : MonoBehaviour {

    Dropdown dp;
    int value;
	void Start () {
        value = PlayerPrefs.GetInt("Langage");
        dp = transform.GetComponent<Dropdown>();
        dp.value = value;
        
    }

    public void OnValueChange () {

        // The second argument is the index loaded in Start, not the previous choice, because value
        // is never updated afterwards.
        UnityToLua.CallLua("OnLangageChange", dp.value, value);       
        PlayerPrefs.SetInt("Langage",dp.value);

    }
}
