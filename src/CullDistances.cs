/*
 * Assigns the per-layer distances from the inspector array to this object's camera culling once,
 * at start.
 */
using UnityEngine;

public class CullDistances : MonoBehaviour {

	public float[] distances;

	void Start () {
		Camera cam = GetComponent<Camera>();
		cam.layerCullDistances = distances;
	}
}
