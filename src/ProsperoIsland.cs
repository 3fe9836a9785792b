/*
 * Moves the character along a world-map route by copying, every frame, the position of a separate
 * path object whose Animation component plays one clip per route segment. When the start screen
 * reports a level change, Update picks the segment clip linking the level left and the level
 * entered, then plays it forward or reversed through PathAnimationPlay. Boat and griffin props
 * grow or shrink, and fade their audio, depending on whether the character stands inside their
 * bounds, and the character's idle, run and ride clips are blended to match. PathSetLevelPos snaps
 * the path to where the current level sits. Start must resolve startScreen and the path object
 * before Update uses them.
 */
using UnityEngine;

[System.Serializable]
public class ProsperoIsland : MonoBehaviour {
 /// <summary>
 /// Numbers compared against startScreen.currentLevel and comingFromLevel, both to choose a segment
 /// clip in Update and to place the path in PathSetLevelPos.
 /// </summary>
 static public int level_Prologue = 1;
 static public int level_Tower = 2;
 static public int level_DarkForest = 3;
 static public int level_LostTemple = 4;
 static public int level_CrossRoads = 5;
 static public int level_DeepLake = 6;
 static public int level_GriffinTower = 7;
 static public int level_Mushrooms = 8;
 static public int level_Mines = 9;
 static public int level_Ruins = 10;
 static public int level_TreeVillage = 11;
 static public int level_PirateShip = 12;
 static public int level_Dragon = 13;
 
 /// <summary>
 /// These are passed as PathAnimationPlay's reverse argument, so forward (false) plays a clip from
 /// its start and backwards (true) plays it from its end.
 /// </summary>
 static public bool forward;
 static public bool backwards = true;
 
 public bool autoFindComponents = true;
 public StartScreen startScreen;
 public string startScreenObjectName = "Start Screen";
 
 public Animation animComp;
 
 [Space(20)]
 public AnimationClip griffinRideAnim;
 
 [Space(40)]
 public Renderer boatRend;
 public Bounds boatBounds;
 public Vector3Lerp boatSize;
 /// <summary>
 /// Scale the boat's parent grows to while the character is inside boatBounds; it shrinks to zero
 /// outside them.
 /// </summary>
 public Vector3 boatSizeT = new Vector3(0.33f, 0.33f, .54f);
 public AudioSource boatAudioLoop;
 public FloatLerp boatVolume;
 /// <summary>
 /// Target volume for the boat loop, also used as the target for the griffin audio.
 /// </summary>
 public float boatVolumeT = .7f;

 [Space(40)]
 public GameObject griffin;
 public Renderer griffinRend;
 public Animation griffinAnim;
 public AnimationClip griffinFlyAnim;
 public Bounds griffinBounds;
 public Vector3Lerp griffinSize;
 public Vector3 griffinSizeT = Vector3.one;
 public AudioSource griffinAudio;
 public FloatLerp griffinAudioVolume;
 public float griffinAudioVolumeY = 1f;
 
 [Space(40)]
 public Transform islandAnimPath;
 public string islandAnimPathName = "Island Animation Path";
 public Animation islandAnimPathComp;
 
 [Space(40)]
 [Header("--------------path anims----------------")]
 public AnimationClip path_House_Tower;
 public AnimationClip path_Tower_DarkForest;
 public AnimationClip path_DarkForest_LostTemple;
 public AnimationClip path_LostTemple_Crossroads;
 public AnimationClip path_Crossroads_DeepLake;
 public AnimationClip path_Crossroads_GriffinTower;
 public AnimationClip path_DeepLake_Mushrooms;

 public AnimationClip path_Mushrooms_Mines;
 public AnimationClip path_Mines_Ruins;
 public AnimationClip path_Mushrooms_TreeVillage;
 public AnimationClip path_Mushrooms_PirateShip;
 public AnimationClip path_GriffinTower_Dragon;

 [Space(40)]
 public AnimationClip idleAnimationClip;
 public AnimationClip runAnimationClip;
 public Renderer[] charRenderers;
 public bool enableRender;
 
 /// <summary>
 /// Last frame's x position, compared with the new one to decide which way the character faces.
 /// </summary>
 public float prevXPos;
 
 [Space(20)]
 public bool addFireBall = false;
 public GameObject wizardHatPrefab;
 public GameObject wizardHatInstance;
 public Material wizardHatMaterial;

 [Space(20)]
 public bool addWings = false;
 public GameObject mothWingsPrefab;
 public GameObject mothWingsInstance;
 public Material mothWingsMaterial;

 
 public void Start() {
  if (autoFindComponents) {
   // Find throws no error on a missing name but returns null, so the GetComponent call fails here
   // if no object has that name.
   GameObject ssGO = GameObject.Find(startScreenObjectName);
   startScreen = ssGO.GetComponent(typeof(StartScreen)) as StartScreen;

   animComp = GetComponent<Animation>();
   
   islandAnimPath = GameObject.Find(islandAnimPathName).transform;
   islandAnimPathComp = islandAnimPath.GetComponent<Animation>();
  }
  
  // The path object only supplies a moving transform; its own mesh stays hidden.
  islandAnimPath.GetComponent<Renderer>().enabled = false;
  
  charRenderers = GetComponentsInChildren<Renderer>();
  
  // A speed left at zero in the inspector would never move the value, so each lerp falls back to
  // 10.
  if (boatSize.speed == 0) boatSize.speed = 10;
  if (griffinSize.speed == 0) griffinSize.speed = 10;
  if (boatVolume.speed == 0) boatVolume.speed = 10;
  if (griffinAudioVolume.speed == 0) griffinAudioVolume.speed = 10;
 }
 
 public void OnLevelWasLoaded () {
 }
 
 public void Update() {

  if (addFireBall) {
   // The flag is cleared before spawning, so each trigger spawns only one instance.
   addFireBall = false;
   wizardHatInstance = (GameObject)Instantiate(wizardHatPrefab, transform.position, Quaternion.identity);
   Renderer hatRend = wizardHatInstance.GetComponentInChildren<Renderer>();
   hatRend.material = wizardHatMaterial;
  }

  if (addWings) {
   addWings = false;
   mothWingsInstance = (GameObject)Instantiate(mothWingsPrefab, transform.position, Quaternion.identity);
   Renderer wingsRend = mothWingsInstance.GetComponentInChildren<Renderer>();
   wingsRend.material = mothWingsMaterial;
  }
  
  // The character follows the animated path object each frame.
  transform.position = islandAnimPath.position;
  
  float diff = transform.position.x - prevXPos;
  prevXPos = transform.position.x;
  Vector3 scale = transform.localScale;
  // Faces the direction of travel. Moving from x=2 to x=3 gives diff 1 and scale.x = -|x|; moving
  // left gives +|x|. Mathf.Sign(0) is 1, so standing still also gives a negative scale.x.
  scale.x = Mathf.Abs(transform.localScale.x) * -Mathf.Sign(diff);
  transform.localScale = scale;
  
  // Each path clip is shared by both directions of its segment: it plays forward when moving from
  // its first named level to its second, and in reverse otherwise. CrossRoads branches to DeepLake
  // or GriffinTower, and Mushrooms to Mines, TreeVillage or PirateShip. Any pair not listed here,
  // such as a jump over several levels, starts no clip.
  if (startScreen.changedLevel) {
   var prevLevel = startScreen.comingFromLevel;
   
   //path anim start from prologue
   if (prevLevel == level_Prologue) {
    if (startScreen.currentLevel == level_Tower) PathAnimationPlay(path_House_Tower, forward);
   }
   
   
   if (prevLevel == level_Tower) {
    if (startScreen.currentLevel == level_Prologue) PathAnimationPlay(path_House_Tower, backwards);
    if (startScreen.currentLevel == level_DarkForest) PathAnimationPlay(path_Tower_DarkForest, forward);
   }
   
   if (prevLevel == level_DarkForest) {
    if (startScreen.currentLevel == level_Tower) PathAnimationPlay(path_Tower_DarkForest, backwards);
    if (startScreen.currentLevel == level_LostTemple) PathAnimationPlay(path_DarkForest_LostTemple, forward);
   }
   
   if (prevLevel == level_LostTemple) {
    if (startScreen.currentLevel == level_DarkForest) PathAnimationPlay(path_DarkForest_LostTemple, backwards);
    if (startScreen.currentLevel == level_CrossRoads) PathAnimationPlay(path_LostTemple_Crossroads, forward);
   }
   
   if (prevLevel == level_CrossRoads) {
    if (startScreen.currentLevel == level_LostTemple) PathAnimationPlay(path_LostTemple_Crossroads, backwards);
    if (startScreen.currentLevel == level_DeepLake) PathAnimationPlay(path_Crossroads_DeepLake, forward);
    if (startScreen.currentLevel == level_GriffinTower) PathAnimationPlay(path_Crossroads_GriffinTower, forward);
   }
   
   if (prevLevel == level_DeepLake) {
    if (startScreen.currentLevel == level_CrossRoads) PathAnimationPlay(path_Crossroads_DeepLake, backwards);
    if (startScreen.currentLevel == level_Mushrooms) PathAnimationPlay(path_DeepLake_Mushrooms, forward);
   }
   
   if (prevLevel == level_GriffinTower) {
    if (startScreen.currentLevel == level_CrossRoads) PathAnimationPlay(path_Crossroads_GriffinTower, backwards);
    if (startScreen.currentLevel == level_Dragon) PathAnimationPlay(path_GriffinTower_Dragon, forward);
   }
   
   if (prevLevel == level_Mushrooms) {
    if (startScreen.currentLevel == level_DeepLake) PathAnimationPlay(path_DeepLake_Mushrooms, backwards);
    if (startScreen.currentLevel == level_Mines) PathAnimationPlay(path_Mushrooms_Mines, forward);
    if (startScreen.currentLevel == level_TreeVillage) PathAnimationPlay(path_Mushrooms_TreeVillage, forward);
    if (startScreen.currentLevel == level_PirateShip) PathAnimationPlay(path_Mushrooms_PirateShip, forward);
   }
   
   if (prevLevel == level_Mines) {
    if (startScreen.currentLevel == level_Mushrooms) PathAnimationPlay(path_Mushrooms_Mines, backwards);
    if (startScreen.currentLevel == level_Ruins) PathAnimationPlay(path_Mines_Ruins, forward);
   }
   
   if (prevLevel == level_Ruins) {
    if (startScreen.currentLevel == level_Mines) PathAnimationPlay(path_Mines_Ruins, backwards);
   }

   if (prevLevel == level_TreeVillage) {
    if (startScreen.currentLevel == level_Mushrooms) PathAnimationPlay(path_Mushrooms_TreeVillage, backwards);
   }
   
   if (prevLevel == level_PirateShip) {
    if (startScreen.currentLevel == level_Mushrooms) PathAnimationPlay(path_Mushrooms_PirateShip, backwards);
   }
   
   if (prevLevel == level_Dragon) if (startScreen.currentLevel == level_GriffinTower) PathAnimationPlay(path_GriffinTower_Dragon, backwards);

  }
  
  //Boat
  var P2 = boatBounds.Contains(transform.position);
  // The current value is applied before this frame's target is set, so a change of bounds shows up
  // in the scale one frame later.
  boatSize.Lerp();
  boatRend.transform.parent.localScale = boatSize.current;
  
  if (P2) {
   boatSize.target = boatSizeT;
   boatVolume.target = boatVolumeT;
  }
  else {
   boatSize.target = Vector3.zero;
   boatVolume.target = 0;
  }

  //toggle renderer if small            
  if (boatRend.transform.parent.localScale.magnitude < .1f) boatRend.enabled = false;
  else boatRend.enabled = true;

  // The boat loop's volume eases toward boatVolumeT inside the bounds and toward 0 outside them.
  boatVolume.Lerp();
  boatAudioLoop.volume = boatVolume.current;
  
  //Griffin
  var P = griffinBounds.Contains(transform.position);
  // Same grow and shrink scheme as the boat, driven by griffinBounds.
  griffinSize.Lerp();
  griffin.transform.localScale = griffinSize.current;

  if (P) {
   griffinSize.target = griffinSizeT;
   griffinAudioVolume.target = boatVolumeT;
  }
  else {
   griffinSize.target = Vector3.zero;
   griffinAudioVolume.target = 0;
  }

  //toggle renderer if small            
  if (griffin.transform.localScale.magnitude < .1f) griffinRend.enabled = false;
  else griffinRend.enabled = true;

  griffinAudioVolume.Lerp();
  griffinAudio.volume = griffinAudioVolume.current;


  //char anims
  if (islandAnimPathComp.isPlaying && !P) {
   // This runs only while the path is moving and the character is outside the griffin bounds.
   animComp.Blend(griffinRideAnim.name, 0, .1f); //fade out griffin anims, they can break
   
   //if boat on
   if (P2) {
    // On the boat the character stays idle even while the path carries it; on land it runs.
    animComp.Blend(idleAnimationClip.name, 1, .1f);
    animComp.Blend(runAnimationClip.name, 0, .1f);
   }
   else {
    animComp.Blend(runAnimationClip.name, 1, .1f);
    animComp.Blend(idleAnimationClip.name, 0, .1f);
   }
  }
  else {
   // Reached when the path has stopped or the character is inside the griffin bounds; the griffin
   // block below then overrides these weights.
   animComp.Blend(runAnimationClip.name, 0, .1f);
   animComp.Blend(idleAnimationClip.name, 1, .1f);
  }
  
  
  //griffin anims
  if (P) {
   // Copies the griffin's fly clip time to the ride clip, so the rider's pose stays in step with
   // the griffin's wings.
   animComp[griffinRideAnim.name].normalizedTime = griffinAnim[griffinFlyAnim.name].normalizedTime;
   animComp.Blend(griffinRideAnim.name, 1, .1f);
   animComp.Blend(runAnimationClip.name, 0, .1f);
   animComp.Blend(idleAnimationClip.name, 0, .1f);
  }
 }
 
 public void LateUpdate() {
  // Renderers take the value computed in the previous frame, so a change in visibility appears one
  // frame late.
  foreach (Renderer r in charRenderers) r.enabled = enableRender;

  // The character is shown only after startScreen.levels[1] is completed and while currentLevel is
  // not -1.
  if (startScreen.levels[1].completed == true && startScreen.currentLevel != -1) enableRender = true;
  else enableRender = false;
 }
 
 /// <summary>
 /// Turns on one path clip at full weight and sets its playhead. Reverse starts at normalizedTime 1
 /// with speed -1, so the path runs back from the clip's end to its start; otherwise it runs from 0
 /// with speed 1. Other clip states are left as they are.
 /// </summary>
 public void PathAnimationPlay (AnimationClip clip, bool reverse) {
  islandAnimPathComp[clip.name].enabled = true;
  islandAnimPathComp[clip.name].weight = 1;
  
  if (reverse) {
   islandAnimPathComp[clip.name].normalizedTime = 1;
   islandAnimPathComp[clip.name].speed = -1;
  }
  else {
   islandAnimPathComp[clip.name].normalizedTime = 0;
   islandAnimPathComp[clip.name].speed = 1;
  }
 }
 
 /// <summary>
 /// Silences every path clip and then enables only the clip that ends at startScreen.currentLevel,
 /// placed at normalizedTime 1 so the character appears at that level without travelling. If
 /// currentLevel matches no branch, every clip stays disabled.
 /// </summary>
 public void PathSetLevelPos (int level) {
  //kill all anims first
  foreach (AnimationState x in islandAnimPathComp) {
   x.weight = 0;
   x.enabled = false;
  }
  
  // The prologue is the start of the House_Tower clip, so this case places the playhead at time 0.
  if (startScreen.currentLevel == level_Prologue) {
   islandAnimPathComp[path_House_Tower.name].enabled = true;
   islandAnimPathComp[path_House_Tower.name].weight = 1;
   islandAnimPathComp[path_House_Tower.name].normalizedTime = 0;
   islandAnimPathComp[path_House_Tower.name].speed = -1;
  }  
  
  else if (startScreen.currentLevel == level_Tower) {
   islandAnimPathComp[path_House_Tower.name].enabled = true;
   islandAnimPathComp[path_House_Tower.name].weight = 1;
   islandAnimPathComp[path_House_Tower.name].normalizedTime = 1;
   islandAnimPathComp[path_House_Tower.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_DarkForest) {
   islandAnimPathComp[path_Tower_DarkForest.name].enabled = true;
   islandAnimPathComp[path_Tower_DarkForest.name].weight = 1;
   islandAnimPathComp[path_Tower_DarkForest.name].normalizedTime = 1;
   islandAnimPathComp[path_Tower_DarkForest.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_LostTemple) {
   islandAnimPathComp[path_DarkForest_LostTemple.name].enabled = true;
   islandAnimPathComp[path_DarkForest_LostTemple.name].weight = 1;
   islandAnimPathComp[path_DarkForest_LostTemple.name].normalizedTime = 1;
   islandAnimPathComp[path_DarkForest_LostTemple.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_CrossRoads) {
   islandAnimPathComp[path_LostTemple_Crossroads.name].enabled = true;
   islandAnimPathComp[path_LostTemple_Crossroads.name].weight = 1;
   islandAnimPathComp[path_LostTemple_Crossroads.name].normalizedTime = 1;
   islandAnimPathComp[path_LostTemple_Crossroads.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_DeepLake) {
   islandAnimPathComp[path_Crossroads_DeepLake.name].enabled = true;
   islandAnimPathComp[path_Crossroads_DeepLake.name].weight = 1;
   islandAnimPathComp[path_Crossroads_DeepLake.name].normalizedTime = 1;
   islandAnimPathComp[path_Crossroads_DeepLake.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_GriffinTower) {
   islandAnimPathComp[path_Crossroads_GriffinTower.name].enabled = true;
   islandAnimPathComp[path_Crossroads_GriffinTower.name].weight = 1;
   islandAnimPathComp[path_Crossroads_GriffinTower.name].normalizedTime = 1;
   islandAnimPathComp[path_Crossroads_GriffinTower.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_Mushrooms) {
   islandAnimPathComp[path_DeepLake_Mushrooms.name].enabled = true;
   islandAnimPathComp[path_DeepLake_Mushrooms.name].weight = 1;
   islandAnimPathComp[path_DeepLake_Mushrooms.name].normalizedTime = 1;
   islandAnimPathComp[path_DeepLake_Mushrooms.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_Mines) {
   islandAnimPathComp[path_Mushrooms_Mines.name].enabled = true;
   islandAnimPathComp[path_Mushrooms_Mines.name].weight = 1;
   islandAnimPathComp[path_Mushrooms_Mines.name].normalizedTime = 1;
   islandAnimPathComp[path_Mushrooms_Mines.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_Ruins) {
   islandAnimPathComp[path_Mines_Ruins.name].enabled = true;
   islandAnimPathComp[path_Mines_Ruins.name].weight = 1;
   islandAnimPathComp[path_Mines_Ruins.name].normalizedTime = 1;
   islandAnimPathComp[path_Mines_Ruins.name].speed = 1;
  }

  else if (startScreen.currentLevel == level_TreeVillage) {
   islandAnimPathComp[path_Mushrooms_TreeVillage.name].enabled = true;
   islandAnimPathComp[path_Mushrooms_TreeVillage.name].weight = 1;
   islandAnimPathComp[path_Mushrooms_TreeVillage.name].normalizedTime = 1;
   islandAnimPathComp[path_Mushrooms_TreeVillage.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_PirateShip) {
   islandAnimPathComp[path_Mushrooms_PirateShip.name].enabled = true;
   islandAnimPathComp[path_Mushrooms_PirateShip.name].weight = 1;
   islandAnimPathComp[path_Mushrooms_PirateShip.name].normalizedTime = 1;
   islandAnimPathComp[path_Mushrooms_PirateShip.name].speed = 1;
  }
  
  else if (startScreen.currentLevel == level_Dragon) {
   islandAnimPathComp[path_GriffinTower_Dragon.name].enabled = true;
   islandAnimPathComp[path_GriffinTower_Dragon.name].weight = 1;
   islandAnimPathComp[path_GriffinTower_Dragon.name].normalizedTime = 1;
   islandAnimPathComp[path_GriffinTower_Dragon.name].speed = 1;
  }
 }
 
  public void OnDrawGizmosSelected() {
  }
  
}
