/*
 * Shatters this object's mesh with a coroutine, so it must be run through StartCoroutine. Each
 * triangle of every submesh becomes its own GameObject, with a one-triangle mesh, its submesh's
 * material, a Rigidbody and an explosion push from the source position. The source renderer is
 * then hidden and the source object destroyed 0.8 s later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class SplitMeshIntoTriangles : MonoBehaviour {

	public IEnumerator SplitMesh () {
     	// MeshFilter.mesh returns this filter's own mesh instance. Its normals and uv arrays are
     	// indexed per vertex, so a mesh without them throws an index error.
     	MeshFilter MF = (MeshFilter)GetComponent("MeshFilter");
     	MeshRenderer MR = (MeshRenderer)GetComponent("MeshRenderer");
     Mesh M = MF.mesh;

     Vector3[] verts = M.vertices;
     Vector3[] normals = M.normals;
     Vector2[] uvs = M.uv;

     // iterate over the submeshes.
     for (int submesh = 0; submesh < M.subMeshCount; submesh++) {

         int[] indices = M.GetTriangles(submesh);
         for (int i = 0; i < indices.Length; i+=3) {
             Vector3[] newVerts = new Vector3[3];
             Vector3[] newNormals = new Vector3[3];
             Vector2[] newUvs = new Vector2[3];
             for (int n = 0; n < 3; n++) {
                 int index = indices[i + n];
                 newVerts[n] = verts[index];
                 newUvs[n] = uvs[index];
                 newNormals[n] = normals[index];
             }

             var mesh = new Mesh();
             mesh.vertices = newVerts;
             mesh.normals= newNormals;
             mesh.uv = newUvs;

             // The triangle is listed in both windings so that it renders from either side.
             mesh.triangles = new int[] { 0, 1, 2, 2, 1, 0 };

             // Names restart at 0 in each submesh. Each piece lasts 5 to 10 s; its mesh is
             // destroyed at 10 s, when the piece is surely gone.
             GameObject GO = new GameObject("Triangle " + (i/3));
             // The source position and rotation are copied, so the local vertices land where the
             // triangle sat in the source.
             GO.transform.position = transform.position;
             GO.transform.rotation = transform.rotation;
             GO.AddComponent(typeof(MeshRenderer));
					GO.GetComponent<Renderer>().material = MR.materials[submesh];
					GO.AddComponent(typeof(MeshFilter));
					GO.GetComponent<MeshFilter>().mesh = mesh;
             GO.AddComponent(typeof(Rigidbody));
             GO.GetComponent<Rigidbody>().AddExplosionForce(100f, transform.position, 30f);
             Destroy(GO, 5 + Random.Range(0.0f, 5.0f));
             Destroy(mesh, 10);
         }

     }
     // Hidden at once, while the pieces take over; destroying the object after the wait also ends
     // this coroutine.
     MR.enabled = false;
     yield return new WaitForSeconds(0.8f);
     Destroy(this.gameObject);
	}

}
