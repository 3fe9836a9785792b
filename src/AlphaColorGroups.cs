/*
 * Shows one frame at a time by vertex alpha. Each AlphaFrameGroup lists scrollGroup indices as
 * frames; the one at currentFrame gets alpha 1 and the others 0. Start paints every frame once.
 * Update repaints only when currentFrame differs from previousFrame, clearing the old frame and
 * showing the new one, and sets frameChange for that frame.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class AlphaFrameGroup {
 public int[] frameID;
 public int currentFrame;
 public int previousFrame;
 public bool frameChange;
 public virtual void Update(VertexColorGroups cGroup,Mesh mesh) {
  if(currentFrame !=previousFrame){
   // An out-of-range frame leaves previousFrame unchanged. The change is then retried every frame,
   // and frameChange keeps its last value.
   if(currentFrame >=frameID.Length)return;
   frameChange=true;
   var colors=mesh.colors;
   // A negative currentFrame hides the previous frame without showing another one.
   if(currentFrame >=0){
    if(previousFrame >=0)for(var j =0;j<cGroup.scrollGroups[frameID[previousFrame]].vertices.Length;j ++)colors[cGroup.scrollGroups[frameID[previousFrame]].vertices[j]].a=0;
    for(var j =0;j<cGroup.scrollGroups[frameID[currentFrame ]].vertices.Length;j ++)colors[cGroup.scrollGroups[frameID[currentFrame ]].vertices[j]].a=1f;
   }
   else {
    for(var j =0;j<cGroup.scrollGroups[frameID[previousFrame]].vertices.Length;j ++)colors[cGroup.scrollGroups[frameID[previousFrame]].vertices[j]].a=0;
   }
   // Mesh.colors returns a copy, so the edited array has to be assigned back.
   mesh.colors=colors;
   previousFrame=currentFrame;
  }
  else frameChange=false;
 }
 public virtual void Start(VertexColorGroups cGroup,Mesh mesh) {
  // If currentFrame is out of range, nothing is painted and previousFrame stays at its default.
  if(currentFrame >=frameID.Length)return;
  var colors=mesh.colors;
  for(var i =0;i<frameID.Length;i ++)
  for(var j =0;j<cGroup.scrollGroups[frameID[i ]].vertices.Length;j ++){
   float alpha;
   alpha=default(float);
   if(i==currentFrame)alpha=1f;
   else alpha=0;
   colors[cGroup.scrollGroups[frameID[i ]].vertices[j]].a=alpha;
  }
  mesh.colors=colors;
  previousFrame=currentFrame;
 }
}
[Serializable]
public class AlphaColorGroups:MonoBehaviour {
 public VertexColorGroups colorGroup;
 public AlphaFrameGroup[] alphaFrameGroups;
 public virtual void Start() {
  colorGroup=GetComponent<VertexColorGroups>();
  var mesh=colorGroup.GetMesh();
  for(var i =0;i<alphaFrameGroups.Length;i ++)alphaFrameGroups[i].Start(colorGroup,mesh);
 }
 public virtual void Update() {
  var mesh=colorGroup.GetMesh();
  for(var i =0;i<alphaFrameGroups.Length;i ++)alphaFrameGroups[i].Update(colorGroup,mesh);
 }
}
