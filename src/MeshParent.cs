using UnityEngine;

/// <summary>
/// Has no behaviour of its own, because its Start and Update are empty.
/// </summary>
public class MeshParent : MonoBehaviour {
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
