/*
 * Splits a mesh's vertices into groups by vertex color and stores each group's vertex indices. The
 * colors are either set in the inspector or taken from every distinct color found. GetMesh and
 * SetMesh let other components, such as ControlCGroupAlpha, edit that mesh. OffsetUVGroup shifts
 * one group's UVs relative to the UVs captured at setup.
 */
using System;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;


[System.Serializable]
public class ScrollGroup
{
	
	
	
	public Color color = new Color();
	
	public int[] vertices  ;
	
}
	
	
	
	
	
[System.Serializable]
public class VertexColorGroups : MonoBehaviour
{
	
	public MeshFilter meshFilter ;
	
	public SkinnedMeshRenderer skinnedMesh ;
	
	public bool ignoreAlpha = true ;
	
	
	public ScrollGroup[] scrollGroups ;
	
	public bool autoDetectColorGroups ;
	
	public bool includeWhite;
	
	
	
	/// <summary>
	/// UVs as they were when GetColorGroups ran; OffsetUVGroup always offsets from these.
	/// </summary>
	Vector2[] defaultUV ;
	
	
	void Start ()
	{
		GetColorGroups();
	}
	
	
	
	
	public virtual void GetColorGroups ()
	{
		skinnedMesh = (SkinnedMeshRenderer)GetComponent(typeof(SkinnedMeshRenderer));
		meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
		
		Mesh nmesh = null ;
		
		
		if(skinnedMesh != null)
		{
			// Instantiate copies the mesh, so edits here do not reach the shared mesh asset.
			skinnedMesh.sharedMesh = (Mesh)Instantiate(skinnedMesh.sharedMesh);
			
			defaultUV = skinnedMesh.sharedMesh.uv;
			
			nmesh = skinnedMesh.sharedMesh;
		}
		
		
		// When both components exist, the MeshFilter's mesh sets nmesh and defaultUV; one of them
		// must be present for nmesh to be non-null.
		if(meshFilter != null)
		{
			meshFilter.sharedMesh = (Mesh)Instantiate(meshFilter.sharedMesh);
			
			defaultUV = meshFilter.sharedMesh.uv;
			
			nmesh = meshFilter.sharedMesh;
		}
		
		
		
		Vector3[] vertices = nmesh.vertices ;
		
		
		
		UnityScript.Lang.Array colors = new UnityScript.Lang.Array();
		if(autoDetectColorGroups)
		{
			for(int i = 0 ; i < vertices.Length ; i ++)
			{
				
				// Vertices beyond the color array are skipped, so a mesh without vertex colors
				// yields no auto-detected groups.
				if(i >= nmesh.colors.Length)
				break;
			
				if(!includeWhite)
				if(nmesh.colors[i] == Color.white)
				continue;
				
				bool addThis = true;
				
				
				for(int m = 0 ; m < colors.length ; m ++)
				{
					var getColor  = ((Color)colors[m]);
					
					if(getColor == nmesh.colors[i])
					{
						addThis = false;
						break;
					}
				}
				
				if(addThis)
				colors.Push(nmesh.colors[i]);
			}
			
			
			
			// Groups follow the order in which colors first appear in the vertex list.
			this.scrollGroups = new ScrollGroup[colors.length] ;
			
			for(int i = 0 ; i < colors.length ; i ++)
			{
				this.scrollGroups[i] = new ScrollGroup();
				this.scrollGroups[i].color = (Color)colors[i];
			}
		}
		
		
		
		
		
		
		// Two passes: the first counts matches to size each index array exactly, and the second
		// fills it in vertex order.
		for(int i = 0 ; i < this.scrollGroups.Length ; i ++)
		{
			
			int allocs = 0 ;
			
			for(int t = 0 ; t < vertices.Length ; t ++)
			{
				
				if(t >= nmesh.colors.Length)
				break;
				
				
				// With ignoreAlpha, only r, g and b are compared, so vertices whose alpha was
				// changed still match. Two detected colors that differ only in alpha then get the
				// same vertices.
				if(ignoreAlpha)
				{
					if(nmesh.colors[t].r == this.scrollGroups[i].color.r && nmesh.colors[t].g == this.scrollGroups[i].color.g && nmesh.colors[t].b == this.scrollGroups[i].color.b)
					allocs ++;
				}
				else
				if(nmesh.colors[t] == this.scrollGroups[i].color)
				allocs ++;
				
			}
			
			this.scrollGroups[i].vertices = new int[allocs] ;
			
			
			allocs = 0 ;
			
			for(int t = 0 ; t < vertices.Length ; t ++)
			{
				
				if(t >= nmesh.colors.Length)
				break;
				
				if(ignoreAlpha)
				{
					if(nmesh.colors[t].r == this.scrollGroups[i].color.r && nmesh.colors[t].g == this.scrollGroups[i].color.g && nmesh.colors[t].b == this.scrollGroups[i].color.b)
					{
						this.scrollGroups[i].vertices[allocs] = t ;
						allocs ++;
					}
				}
				else
				if(nmesh.colors[t] == this.scrollGroups[i].color)
				{
					this.scrollGroups[i].vertices[allocs] = t ;
					allocs ++;
				}
				
			}
		
		}
		
	}
	
	
	public virtual Mesh GetMesh ()
	{
		if(skinnedMesh != null)
		return skinnedMesh.sharedMesh ;
		
		if(meshFilter != null)
		return meshFilter.sharedMesh ;
		
		return null;
	}
	
	
	public virtual void SetMesh ( Mesh newMesh  )
	{
		if(skinnedMesh != null)
		skinnedMesh.sharedMesh = newMesh ;
		
		if(meshFilter != null)
		meshFilter.sharedMesh =  newMesh ;
	}
	
	
	public virtual void OffsetUVGroup ( int group , Vector2 offset  )
	{
		Vector2[] newUV = null ;
		
		if(skinnedMesh != null)
		newUV = skinnedMesh.sharedMesh.uv;
		
		if(meshFilter != null)
		newUV = meshFilter.sharedMesh.uv;
		
		
		for(int i = 0 ; i < this.scrollGroups[group].vertices.Length ; i ++)
		{
			// Offsets replace rather than add: offset (0.25, 0) puts each group vertex at its
			// original u plus 0.25 however often this is called.
			newUV[this.scrollGroups[group].vertices[i] ] =	defaultUV[this.scrollGroups[group].vertices[i] ] + offset;
		}
		
		
		if(skinnedMesh != null)
		skinnedMesh.sharedMesh.uv = newUV;
		
		if(meshFilter != null)
		meshFilter.sharedMesh.uv = newUV;
	}
	
}
