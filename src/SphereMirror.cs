using UnityEngine;
using Vectrosity;

public class SphereMirror : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        // MeshFilter.mesh gives this object its own mesh instance, so the shared asset keeps its
        // UVs.
        Vector2[] uvs = transform.GetComponent<MeshFilter>().mesh.uv;
        for (int i = 0; i < uvs.Length; i++)
        {
            // Mirrors horizontally, e.g. u 0.25 becomes 0.75.
            uvs[i] = new Vector2(1- uvs[i].x, uvs[i].y);
        }
        // uv returns a copy, so the edited array must be assigned back.
        transform.GetComponent<MeshFilter>().mesh.uv = uvs;
    }

	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
