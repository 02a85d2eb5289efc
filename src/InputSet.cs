/*
 * On start, applies the configured line type to the required InputField and moves the caret to the
 * end of the text, extending the selection.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]

public class InputSet : MonoBehaviour {
    InputField my;
    public InputField.LineType linetype = InputField.LineType.MultiLineSubmit;

	// Use this for initialization
	void Start () {
        my = transform.GetComponent<InputField>();
        my.lineType = linetype;
        my.MoveTextEnd(true);
    }
	
}
