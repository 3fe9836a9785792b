using System;
using UnityEngine;


[System.Serializable]
public class ControlCGroupAlpha
{
	
	
	public Color color = new Color();
	public bool hasScrollGroup = false ;
	public ScrollGroup scrollGroup;
	public float alpha ;
	public float prevAlpha ;
	public bool settedFirstFrame = false ;
	
	
	public Mesh mesh ;
	
	
	/// <summary>
	/// Writes alpha into the vertex colours of the group matching color, only when alpha changed or
	/// on first call.
	/// </summary>
	public virtual void  Update ( VertexColorGroups colorGroups  )
	{
		if((alpha != prevAlpha) || !settedFirstFrame)
		{
			settedFirstFrame = true;
			
			// Group is looked up by exact colour once and cached; with no match nothing is written
			// and the lookup repeats on the next change.
			if(!this.hasScrollGroup)
			{
				
				for(int i = 0 ; i < colorGroups.scrollGroups.Length ; i ++)
				{
					if(color == colorGroups.scrollGroups[i].color)
					{
						this.scrollGroup = colorGroups.scrollGroups[i];
						this.hasScrollGroup = true ;
						break;
					}
				}
				
			}
			
			
			if(hasScrollGroup)
			{
				//we need to do this back and forth because unity don't have a way of changing vertex colors implicitly ,
				//other than by creating new array of vertex colors and assigning to the VertexColors of the mesh;
				
				mesh = colorGroups.GetMesh();
				
				// mesh.colors returns a copy, so edits only take effect when assigned back.
				var newc = mesh.colors;
				
				for(int i = 0 ; i < scrollGroup.vertices.Length ; i ++)
				{
					newc[scrollGroup.vertices[i]].a = alpha;
				}
				
				mesh.colors = newc ;
				
				colorGroups.SetMesh(mesh);
			}
			
			
			// Stored even when no group matched, so a failed lookup is retried only after alpha
			// changes again.
			prevAlpha = alpha;
			
		}
		
	}
	
}








[System.Serializable]
public class VColorGroupAlpha : MonoBehaviour
{
	
	public VertexColorGroups colorGroups;
	
	
	
	
	public ControlCGroupAlpha[] setAlphaGroups;
	
	
	void Start ()
	{
		colorGroups = GetComponent<VertexColorGroups>();
	}
	
	
	void Update ()
	{
		for(int i = 0 ; i < setAlphaGroups.Length ; i ++)
		{
			setAlphaGroups[i].Update(colorGroups);
		}
	}
	
	
}
