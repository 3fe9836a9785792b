using UnityEngine;

/// <summary>
/// Holds no fields or logic; Start and Update do nothing.
/// </summary>
[System.Serializable]
public class PhysicsConf : MonoBehaviour 
{
	// Use this for initialization
	public virtual void Start () {
	
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
}
