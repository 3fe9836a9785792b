/*
 * Shows a cat-and-balloon marker at the current level's balloon spot, displaying how many more
 * cats must be saved. On each level change it hides for hideDuration and recomputes catsNeeded
 * from minimumCatsPerLevel and SaveLoad. While shrunk, it moves to the level's balloon with a
 * top-left or bottom-right offset and updates its number. Springs ease the marker, the balloon and
 * the head between zero and their starting sizes. A timer replays the meow animation, and
 * MoreCatsNeeded plays a random meow and snaps the marker to half size.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RescueMoreCats : MonoBehaviour {
/// <summary>
/// Values compared with entries of offsetPos: topLeft is 0 and bottomRight is 1.
/// </summary>
static public int topLeft;
static public int bottomRight = 1;

 public Renderer[] rends;
 public StartScreen startScreen;
 
 public Vector3 topLeftOffset;
 public Vector3 bottomRightOffset;
 public Vector3 topLeftBaloonLocalOffset;
 public Vector3 bottomRightBaloonLocalOffset;
 
 public Transform baloon;
 public Transform catHead;
 
 public Transform[] lvlBaloons;
 /// <summary>
 /// Indexed by GetLevelID, like lvlBaloons and minimumCatsPerLevel.
 /// </summary>
 public int[] offsetPos;
 
 public float hideDuration = 1;
 public float hideUntil;
 public Vector3Spring size;
 public Vector3Spring baloonSize;
 public Vector3Spring catHeadSize;
 
 //set default size as the size we set it to in the inspector
 public Vector3 defSizeBaloon;
 public Vector3 defSizeCatHead;

 public ToggleBoolean show;
 
 public bool changeCatPos;
 public bool playAnim;
 public Timer playAnimTimer;
 
 public Animation catAnimComp;
 public UVGroupAnim[] catFrameAnims;
 
 public int[] minimumCatsPerLevel;
 public int catsNeeded;
 
 public SaveLoad saveLoad;
 public UVFrameText catsNeededNumber;

 public VColorGroupAlpha baloonAlphaS;
 public AudioSource[] meowSounds;
 
 public void Start() {
  meowSounds = GetComponentsInChildren<AudioSource>();
  baloonAlphaS = GetComponentInChildren<VColorGroupAlpha>();
  catsNeededNumber = GetComponentInChildren<UVFrameText>();
  
  saveLoad = FindObjectOfType<SaveLoad>();
  
  if (playAnimTimer.every == 0) playAnimTimer.every = 2;
  
  // Captured before any spring changes the scales, so the starting scene sizes become the targets
  // used when shown.
  defSizeCatHead = catHead.localScale;
  defSizeBaloon = baloon.localScale;
  
  // Springs with both values left at zero get defaults here.
  if (size.springForce == 0 && size.damp == 0) {
   size.springForce = 6;
   size.damp = 15;
  }
  
  if (baloonSize.springForce == 0 && baloonSize.damp == 0) {
   baloonSize.springForce = 3;
   baloonSize.damp = 10;
  }
  
  if (catHeadSize.springForce == 0 && catHeadSize.damp == 0) {
   catHeadSize.springForce = 2;
   catHeadSize.damp = 8;
  }
  
  rends = GetComponentsInChildren<Renderer>();
  startScreen = FindObjectOfType<StartScreen>();
  
  GetLVLBaloons();
  
  catAnimComp = GetComponentInChildren<Animation>();
  catFrameAnims = GetComponentsInChildren<UVGroupAnim>();
 }
 
 public void LateUpdate() {
  playAnimTimer.Update();
  if (playAnimTimer.current) {
   //play meow animation
   
   catAnimComp.Play();
   foreach (UVGroupAnim ua in catFrameAnims) ua.playing.current = true;
  }
  
  if (startScreen.changedLevel) {
   
   hideUntil = Time.time + hideDuration;
   
   changeCatPos = false;
   // For example, a minimum of 5 with 3 cats saved gives 2. At exactly 1, alpha group 0 is hidden.
   catsNeeded = minimumCatsPerLevel[GetLevelID()] - saveLoad.GetCatsSaved();
   if (catsNeeded == 1) baloonAlphaS.setAlphaGroups[0].alpha = 0;
   else baloonAlphaS.setAlphaGroups[0].alpha = 1;
  }
  if (Time.time >= hideUntil) show.current = true;
  else show.current = false;
  
  // Stays hidden on level 0 or below, or once no more cats are needed.
  if (startScreen.currentLevel <= 0 || catsNeeded <= 0) show.current = false;
  
  show.Update();
  
  if (show.toggledTrue) {
   size.target = Vector3.one;
   baloonSize.target = defSizeBaloon;
   catHeadSize.target = defSizeCatHead;
  }
  if (show.toggledFalse) {
   size.target = Vector3.zero;
   baloonSize.target = Vector3.zero;
   catHeadSize.target = Vector3.zero;
  }
  
  size.Spring();
  baloonSize.Spring();
  catHeadSize.Spring();
  
  transform.localScale = size.current;
  catHead.localScale = catHeadSize.current;
  baloon.localScale = baloonSize.current;
  
  if (transform.localScale.magnitude < .1f) { //tells the script to only simulate if the object is perceptible
   foreach (Renderer r in rends) r.enabled = false;
   
   // changeCatPos makes the move happen once per level change, and only while the marker is too
   // small to see.
   if (startScreen.currentLevel > 0 && changeCatPos == false ) {
    catsNeededNumber.displayText = catsNeeded.ToString();
    catsNeededNumber.updateText = true;
    
    int lvlID = GetLevelID();
    
    transform.position = lvlBaloons[lvlID].position;
    int posOffset = offsetPos[lvlID];
    if (posOffset == topLeft) {
     transform.position += topLeftOffset;
     if (baloon != null) baloon.localPosition = topLeftBaloonLocalOffset;
    }
    
    else if (posOffset == bottomRight) {
     transform.position += bottomRightOffset;
     if (baloon != null) baloon.localPosition = bottomRightBaloonLocalOffset;
    }
    
    
    changeCatPos = true;
    playAnim = true;
   }
  }
  
  else foreach (Renderer r in rends) r.enabled = true;
 }
 
 //finds the baloons and organizes it into an array, and this is a function so we don't have to call it all the time
 public void GetLVLBaloons() {
  List<Transform> tempLVLBaloons = new List<Transform>();
  Transform baloonParent = FindObjectOfType<BaloonLVLs>().transform;
  // Children are read in hierarchy order, so child i is the balloon for level i+1.
  for (var i = 0; i < baloonParent.childCount; i++) tempLVLBaloons.Add(baloonParent.GetChild(i));
  lvlBaloons = tempLVLBaloons.ToArray();
 }
 
 public int GetLevelID() {
  // Level 1 maps to index 0; level 0 or -1 clamps to 0.
  return Mathf.Max(0, startScreen.currentLevel - 1);
 }
 
 public void MoreCatsNeeded() {
  meowSounds[Random.Range(0, meowSounds.Length)].Play();
  // Sets the current size directly, so the spring pulls it back toward its target and produces a
  // pop.
  size.current = Vector3.one * .5f;
 }
}
