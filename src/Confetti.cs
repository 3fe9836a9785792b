using UnityEngine;

// The confetti of a level's end party: while emitting is on, its particle emitter emits.
[System.Serializable]
public class Confetti : MonoBehaviour {
	public ToggleBoolean emitting = new ToggleBoolean();
	public ParticleEmitter emitter;

	public virtual void Start () {
		if(emitter == null) emitter = (ParticleEmitter) GetComponentInChildren(typeof(ParticleEmitter));
	}

	public virtual void Update () {
		emitting.Update();
		if(emitter != null) emitter.emit = emitting.current;
	}
}
