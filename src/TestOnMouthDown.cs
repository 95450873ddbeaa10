/*
 * Logs a message whenever this object's collider is clicked with the mouse.
 */
using UnityEngine;

public class TestOnMouthDown : MonoBehaviour
{
    private void OnMouseDown() {
        Debug.Log("Clicked!");
    }
}
