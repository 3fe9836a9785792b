/*
 * Additively loads the scene named in level on Start, keeping the scenes already open.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
[Serializable]
public class AddLevelOnStart:MonoBehaviour {
 public string level;
 public virtual void Start()=> SceneManager.LoadScene(level,LoadSceneMode.Additive);
 public virtual void Update() {
 }
}
