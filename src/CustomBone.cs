/*
 * Deforms a mesh by moving a chosen set of its vertices along with this object's transform, like a
 * simple bone. Start records the object's starting pose and, when color selection is on, picks
 * vertices whose vertex color matches vertexColor, storing each index with its world position.
 * SetVertexArray picks vertices from explicit indices instead. Whenever the pose changes, Update
 * shifts each stored position by the movement since start, rotates it about the current position,
 * and writes it back in mesh-local space.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BoneVertex
{
	public int id;
	/// <summary>
	/// World position captured when the vertex was selected, so it must be taken in the same pose
	/// as startingPos.
	/// </summary>
	public Vector3 defaultGlobalPos;

	public BoneVertex()
	{
	}
}

[Serializable]
public class CustomBone : MonoBehaviour
{
	public MeshFilter meshFilter;
	public bool findVerticesByColor = true;
	public Color vertexColor;
	public bool ignoreAlpha = true;
	public BoneVertex[] vertices;
	public Vector3 startingPos;
	public Vector3 previousPos;
	public Quaternion startingRot;
	public Quaternion previousRot;

	public virtual void Start()
	{
		startingPos = transform.position;
		startingRot = transform.rotation;
		if (findVerticesByColor) {
			var tempVertexArray = new UnityScript.Lang.Array();
			for (int i = 0; i < meshFilter.mesh.vertices.Length; i++) {
				// Channels are compared by exact float equality, so only exactly matching colors
				// are picked.
				if ((((meshFilter.mesh.colors[i].r == vertexColor.r && meshFilter.mesh.colors[i].g == vertexColor.g) && meshFilter.mesh.colors[i].b == vertexColor.b) && (meshFilter.mesh.colors[i].a == vertexColor.a || ignoreAlpha))) {
					BoneVertex tempBoneVertex = new BoneVertex();
					tempBoneVertex.id = i;
					tempBoneVertex.defaultGlobalPos = meshFilter.transform.localToWorldMatrix.MultiplyPoint(meshFilter.sharedMesh.vertices[i]);
					tempVertexArray.Push(tempBoneVertex);
				}
			}
			vertices = tempVertexArray.ToBuiltin(typeof(BoneVertex)) as BoneVertex[];
		}
	}

	public virtual void SetVertexArray(int[] vArray)
	{
		vertices = new BoneVertex[vArray.Length];
		Vector3[] tempRefVertexArray = meshFilter.sharedMesh.vertices;
		for (int i = 0; i < vertices.Length; i++) {
			vertices[i] = new BoneVertex();
			vertices[i].id = vArray[i];
			vertices[i].defaultGlobalPos = meshFilter.transform.localToWorldMatrix.MultiplyPoint(tempRefVertexArray[vArray[i]]);
		}
	}

	public virtual void Update()
	{
		if (meshFilter == null) {
			return;
		}
		// Skips the mesh upload while the bone is still.
		if (previousPos != transform.position || previousRot != transform.rotation) {
			previousPos = transform.position;
			previousRot = transform.rotation;
			Vector3 offsetPos = transform.position - startingPos;
			Quaternion offsetRot = transform.rotation * Quaternion.Inverse(startingRot);
			Vector3[] mVertices = meshFilter.mesh.vertices;
			for (int i = 0; i < vertices.Length; i++) {
				Vector3 tempPos = vertices[i].defaultGlobalPos + offsetPos;
				// Example: a move of one unit along x with no rotation leaves offsetRot as
				// identity, so each vertex shifts by exactly (1,0,0).
				tempPos = Quaternion.Euler(offsetRot.eulerAngles) * (tempPos - transform.position) + transform.position;
				mVertices[vertices[i].id] = meshFilter.transform.worldToLocalMatrix.MultiplyPoint(tempPos);
			}
			meshFilter.mesh.vertices = mVertices;
		}
	}

	public virtual void Main()
	{
	}
}
