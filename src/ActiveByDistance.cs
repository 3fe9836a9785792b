/*
 * Switches objects on when they lie inside a rectangle around the player and off when they lie
 * outside it, checking again every LateUpdate. The list of objects is either filled in by hand or,
 * when findByTag is set, rebuilt in Start from every object that carries one of the listed tags.
 * If no player is found, each listed object is switched off.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class ActiveByDistance:MonoBehaviour {
 public bool findByTag;
 public string[] tagList;
 public Transform[] objectList;
 public string playerTag;
 public Transform character;
 public Vector2 range;
 public float rangeVerticalOffset;
 public ActiveByDistance() {
  playerTag="Player";
  range=new Vector2(9,4);
  rangeVerticalOffset =2f;
 }
 public virtual void Start() {
  GetPlayer();
  var tempTransforms=new UnityScript.Lang.Array();
  if(findByTag){
   for(var i =0;i<tagList.Length;i ++){
    // FindGameObjectsWithTag returns only active objects, so tagged objects that are inactive when
    // Start runs never enter the list.
    var tempObject=GameObject.FindGameObjectsWithTag(tagList[i])as GameObject[];
    for(var j =0;j<tempObject.Length;j ++)tempTransforms.Push(tempObject[j]);
   }
   objectList=new Transform[tempTransforms.length];
   for(var i =0;i<tempTransforms.length;i ++){
    var temp=(GameObject)tempTransforms[i];
    objectList[i]=temp.transform;
   }
  }
 }
 public virtual void GetPlayer() {
  var p=GameObject.FindGameObjectWithTag(playerTag);
  if(p!=null)character=p.transform;
 }
 public virtual void LateUpdate() {
  if(character==null)GetPlayer();
  for(var i =0;i<objectList.Length;i ++){
   if(objectList[i]==null)continue;
   // Both axis distances must be strictly below range. With range (9,4) and offset 2, a player at
   // (0,0) keeps an object at (5,3) on, since 5<9 and |2-3|=1<4. An object at (0,-2) gives
   // |2+2|=4, so it is switched off.
   if(character!=null)if(!(Mathf.Abs(character.position.x-objectList[i].position.x)>=range.x))if(!(Mathf.Abs(character.position.y+rangeVerticalOffset-objectList[i].position.y)>=range.y)){
    if(!objectList[i].gameObject.activeInHierarchy)objectList[i].gameObject.SetActive(true);
    continue;
   }
   if(objectList[i].gameObject.activeInHierarchy)objectList[i].gameObject.SetActive(false);
  }
 }
}
