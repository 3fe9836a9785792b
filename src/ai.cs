/*
 * This creature script drives its head squash and mouth sine-wave speeds from two timed curves.
 * One starts when a tag-found player comes within screamDist, which turns on the scream toggle. On
 * that rising edge the script spawns a bubble current and plays the scream sound. The other curve
 * follows KillZone's kill toggle, which also plays the eat sound.
 */
using UnityEngine;

[System.Serializable]
public class ai : MonoBehaviour {
  [Header("-------------------Quash Head--------------------")]
  public Squash squashHead;
  public KillZone killZone;
  public float squashHeadIdle = 0.005f;
  public float squashHeadEat = 0.01f;
  public float squashSpeedIdle = 7f;
  public float squashSpeedEat = 8f;
  public AnimationCurve eatCurve;
  public float squashPhase;
  public AudioSource eatSound;

  [Space(30)]
  public AnimationCurve screamCurve;
  public ToggleBoolean scream;
  public float screamMultiplier = 5f;
  public GameObject bubblesCurrent;
  public Vector3 bubblesCurrentOffset;
  public SinWaveRotation[] mouthWave;
  public float[] defSpeed;
  public AudioSource screamSounds;

  public string playerTag = "Player";
  public GameObject player;
  public Timer getTimer;
  public float screamDist = 7f;

  public virtual void Start () {
    squashHead = GetComponentInChildren<Squash>();
    killZone = GetComponent<KillZone>();
    mouthWave = GetComponentsInChildren<SinWaveRotation>();
    // Base speeds are saved so the scream adds an offset each frame instead of compounding.
    defSpeed = new float[mouthWave.Length];
    for (int i = 0; i < defSpeed.Length; i ++)
      defSpeed[i] = mouthWave[i].speed;
    if (getTimer.every == 0)
      getTimer.every = 4f;
  }

  public virtual void Update () {
    getTimer.Update();
    if (getTimer.current && player == null)
      player = GameObject.FindGameObjectWithTag(playerTag);
    if (player != null && Vector3.Distance(transform.position, player.transform.position) < screamDist) {
      scream.current = true;
    }
    scream.Update();
    // The curve is sampled by the time since the scream last turned true. For example, 0.5 s later
    // with multiplier 5 gives screamCurve(0.5) × 5.
    float screamF = screamCurve.Evaluate(Time.time - scream.toggledTrueTime) * screamMultiplier;
    if (scream.toggledTrue) {
      GameObject temp = Instantiate<GameObject>(bubblesCurrent);
      // The offset is added to the spawned instance's own position, not to this object's position.
      temp.transform.position = temp.transform.position + bubblesCurrentOffset;
      screamSounds.Play();
    }
    for (int i = 0; i < mouthWave.Length; i ++)
      mouthWave[i].speed = defSpeed[i] + screamF;

    // The eat curve uses the time since KillZone last flagged a kill.
    float killedTimeF = eatCurve.Evaluate(Time.time - killZone.killedThisFrame.toggledTrueTime);
    //Squash Head
    float finalSquashHead = squashHeadIdle + (squashHeadEat * killedTimeF);
    //Edit Phase
    squashPhase += squashSpeedIdle * Time.deltaTime;
    // The phase is accumulated rather than computed from time, so speed changes alter the
    // frequency without making the sine jump.
    squashPhase += squashSpeedEat * killedTimeF * Time.deltaTime;
    squashPhase += squashSpeedEat * screamF * Time.deltaTime;
    //Apply
    squashHead.squashAmount = Mathf.Sin(squashPhase) * finalSquashHead;
    //Eat Sound
    if (killZone.killedThisFrame.toggledTrue && eatSound != null)
      eatSound.Play();
  }
}
