/*
 * A click handler resets the target's RectTransform offsets: lower-left offset zero, upper-right
 * offset one unit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestMovement : MonoBehaviour {

	[SerializeField] GameObject go;

	public void MoveOnClick()
    {
		go.transform.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		go.transform.GetComponent<RectTransform> ().offsetMax = Vector2.one;
	}



	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
