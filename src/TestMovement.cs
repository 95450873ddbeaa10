using UnityEngine;
using UnityEngine.UI;

public class TestMovement : MonoBehaviour {

	[SerializeField] GameObject go;

	public void MoveOnClick()
    {
		// Only the second assignment remains after this call, so offsetMin ends at (1, 1).
		go.transform.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
		go.transform.GetComponent<RectTransform> ().offsetMin = Vector2.one;
	}



	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
