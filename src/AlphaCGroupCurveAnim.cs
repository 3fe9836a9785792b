/*
 * Animates vertex alpha for colour groups over time. In Start, each GroupCurveAnim is matched to
 * the first scrollGroup of VertexColorGroups with the same colour. Every Update sets the alpha of
 * that group's vertices to its curve's value at Time.time, then hands the mesh back through
 * SetMesh.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class GroupCurveAnim {
 [Header("--------------Input---------------")]
 public Color color;
 public AnimationCurve curveAnim;
 [Header("-------------Values---------------")]
 public int cGroupID;
 public bool foundGroup;
}
[Serializable]
public class AlphaCGroupCurveAnim:MonoBehaviour {
 public VertexColorGroups colorGroups;
 public GroupCurveAnim[] anims;
 public virtual void Start() {
  colorGroups=GetComponent<VertexColorGroups>();
  // Colours must match exactly. An entry with no matching group keeps foundGroup false and is
  // skipped in Update.
  for(var i =0;i<anims.Length;i ++)for(var j =0;j<colorGroups.scrollGroups.Length;j ++)if(anims[i].color==colorGroups.scrollGroups[j].color){
   anims[i].cGroupID=j;
   anims[i].foundGroup=true;
   break;
  }
 }
 public virtual void Update() {
  for(var k =0;k<anims.Length;k ++){
   if(!anims[k].foundGroup)continue;
   var mesh=colorGroups.GetMesh();
   var colors=mesh.colors;
   var FcID=anims[k].cGroupID;
   for(var l =0;l<colorGroups.scrollGroups[FcID].vertices.Length;l ++){
    var vertNum=colorGroups.scrollGroups[FcID].vertices[l];
    // The curve is sampled at time since the game started, so every matched group follows the same
    // clock.
    colors[vertNum].a=anims[k].curveAnim.Evaluate(Time.time);
   }
   mesh.colors=colors;
   colorGroups.SetMesh(mesh);
  }
 }
}
