/*
 * Makes a character party when a tagged enemy disappears close to it. GetEnemies wraps every
 * object tagged enemyTag in a PartyOnDestroyObject, on Start and whenever getTimer fires. Each
 * tracker records the object's last position while its reference exists and flips destroyed once
 * it becomes null. On that edge, PartyOnDestroy checks the last position against partyCheckRange
 * and starts or extends the party. Only changes of partying are forwarded to the CharacterParty.
 */
using UnityEngine;

[System.Serializable]
public class PartyOnDestroyObject {
    public Transform @object;

    public ToggleBoolean destroyed;
    public Vector3 lastObjectPosition;

    public PartyOnDestroyObject() {
        destroyed = new ToggleBoolean();
    }

    /// <summary>
    /// destroyed is set only once the reference becomes null, so lastObjectPosition still holds
    /// where the object last was.
    /// </summary>
    public virtual void Update() {
        if (@object == null)
            destroyed.current = true;
        else
            lastObjectPosition = @object.position;

        destroyed.Update();
    }
}

[System.Serializable]
public class PartyOnDestroy : MonoBehaviour {
    public bool characterIsParent = true;
    public Transform character;

    [Space(30)]
    public CharacterParty party;

    [Space(30)]
    public ToggleBoolean partying;
    [Space(30)]
    public float partyCheckRange = 3;

    public float partyDuration;
    public float startPartyTime;

    [Space(30)]
    public Timer getTimer;

    public string enemyTag = "Enemy";
    public PartyOnDestroyObject[] partyOnDestroyObjects;

    public virtual void GetEnemies() {
        GameObject[] allEnemies = GameObject.FindGameObjectsWithTag(enemyTag);
        // Each rebuild replaces all trackers with the objects currently carrying the tag.
        partyOnDestroyObjects = new PartyOnDestroyObject[allEnemies.Length];
        for (int i = 0; i < partyOnDestroyObjects.Length; i++) {
            partyOnDestroyObjects[i] = new PartyOnDestroyObject();
            partyOnDestroyObjects[i].@object = allEnemies[i].transform;
        }
    }

    public virtual void Start() {
        if (characterIsParent)
            character = transform.parent;

        party = character.gameObject.GetComponentInChildren(typeof(CharacterParty)) as CharacterParty;

        GetEnemies();
    }

    public virtual void Update() {
        getTimer.Update();
        if (getTimer.current)
            GetEnemies();

        for (int i = 0; i < partyOnDestroyObjects.Length; i++) {
            partyOnDestroyObjects[i].Update();

            //Detect party
            if (partyOnDestroyObjects[i].destroyed.toggledTrue) {
                if (Vector3.Distance(character.position, partyOnDestroyObjects[i].lastObjectPosition) < partyCheckRange) {
                    partying.current = true;
                    // Each qualifying destruction restarts the timer. With partyDuration 4, kills
                    // at 10 and 12 keep partying until just after 16.
                    startPartyTime = Time.time;
                }
            }
        }

        if (Time.time > startPartyTime + partyDuration)
            partying.current = false;

        partying.Update();

        // Only edges are forwarded, so the CharacterParty flag is written once per change rather
        // than every frame.
        if (partying.toggledTrue)
            party.partying.current = true;

        if (partying.toggledFalse)
            party.partying.current = false;
    }

    public virtual void Main() { }
}
