/*
 * Gives every child renderer the one assigned material at start. combineMeshes bakes this object's
 * active child meshes into a single mesh on obj's MeshFilter.
 */
using UnityEngine;

public class CombineMeshesAndTextures : MonoBehaviour {

    public Material mat;

	// Use this for initialization
	void Start () {
        Renderer[] rens = GetComponentsInChildren<Renderer>();

        foreach (var item in rens)
        {
            item.material = mat;
        }
	}

    private void combineMeshes(GameObject obj)
    {
        Vector3 piv = obj.transform.position;
        // With obj at the origin, the children's world matrices line up with obj's local space, so
        // the baked vertices sit correctly once the position is restored.
        obj.transform.position = Vector3.zero;

        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        CombineInstance[] combine = new CombineInstance[meshFilters.Length];
        for (int i = 0; i < meshFilters.Length; i++)
        {
            combine[i].mesh = meshFilters[i].sharedMesh;
            combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
            // The sources are disabled so they are not drawn alongside the combined mesh.
            meshFilters[i].gameObject.SetActive(false);
        }

        obj.transform.GetComponent<MeshFilter>().mesh = new Mesh();
        obj.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine, true, true);
        obj.transform.gameObject.SetActive(true);

        obj.transform.position = piv;
    }
}
