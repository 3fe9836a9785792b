/*
 * Turns the PrefabGenerator on this object on only while the player's run clip weight is above
 * 0.5, and keeps the generator's scale equal to the player's local scale times scaleMultiplier.
 */
using UnityEngine;

[System.Serializable]
public class ProsperoIslandSmoke : MonoBehaviour {
 public PrefabGenerator prefGen;
 public Transform prospero;
 public float scaleMultiplier = 1;
 public Animation animComp;
 public ProsperoIsland pIsland;
 
 public void Start() {
  prefGen = (PrefabGenerator)GetComponent(typeof(PrefabGenerator));
  prospero = GameObject.FindWithTag("Player").transform;
  animComp = prospero.GetComponent<Animation>();
  pIsland = prospero.GetComponent<ProsperoIsland>();
 }
 
 public void Update() {
  if (animComp[pIsland.runAnimationClip.name].weight > .5f) prefGen.enabled = true;
  else prefGen.enabled = false;
  
  // The copied scale includes the x sign that ProsperoIsland flips to face the direction of
  // travel.
  prefGen.scale = prospero.localScale * scaleMultiplier;
 }
}
