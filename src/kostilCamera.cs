/*
 * Forces the car camera's distance to 13 and height to 7 at start and again every frame, so values
 * set elsewhere do not last past one frame.
 */
using UnityEngine;

public class kostilCamera : MonoBehaviour {

    public RCCCarCamera CarCamera;

    void Start () {
        CarCamera.distance = 13;
        CarCamera.height = 7;
    }
	
	
	void Update () {
        CarCamera.distance = 13;
        CarCamera.height = 7;
    }
}
