/*
 * Spawns prefabs when a player object enters configured boxes and removes them when it leaves,
 * driven by a list of PrefabBounds entries checked every Update. For each entry, Update tests the
 * player's position against the entry's load boxes, optionally gated by a required object or a
 * saved PlayerPrefs integer. It then instantiates either the entry's prefab array or prefabs
 * listed on the children of its anchor transform. Each new instance passes through ApplyChanges,
 * which sets up scale, materials, AI points, shading, messages and registration from the same
 * entry. Messages whose target does not exist yet are queued in delayedMsg and retried at the
 * start of later Updates. Each spawn signals every LoadPrefabByBounds through NewObj, so entries
 * waiting on a required object search for it again the next frame.
 */
using System;
using UnityEngine;
using UnityScript;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Array = UnityScript.Lang.Array;

/// <summary>
/// Serializable so a method name and a Color can be edited together in the Inspector.
/// </summary>
[Serializable]
public class SendMsgColor
{
    public string methodName;
    public Color methodValue;
}

[Serializable]
public class SendMsgSimple
{
    public string methodName;
}

/// <summary>
/// LoadPrefabByBoundsRegister components look for this on their direct parent and append entries to
/// prefabBoundsList here.
/// </summary>
[Serializable]
public class LoadPrefabByBounds : MonoBehaviour
{
    [Header("-----------------Input------------------")]
    public GameObject player;

    /// <summary>
    /// GetPlayer uses this tag at Start, and again on any Update where player is null, so an
    /// assigned player is kept until it is destroyed.
    /// </summary>
    public string playerTag = "Player";
    /// <summary>
    /// When true, Resources.UnloadUnusedAssets runs each time an entry's instances are removed for
    /// leaving its destroy boxes.
    /// </summary>
    public bool freeMem = true;
    /// <summary>
    /// Checked on every Update, not only at start: it spawns each otherwise eligible entry without
    /// a bounds test and also blocks the unload branch, so spawned entries stay.
    /// </summary>
    public bool loadEverythingOnStart;
    /// <summary>
    /// Enables registering each spawn with the scene's SetActiveManager in ApplyChanges, unless the
    /// entry sets skipActiveMng.
    /// </summary>
    public bool setActiveManager;
    /// <summary>
    /// Passed to SetActiveManager.RegisterObj for entries without doNotRemove; those always pass
    /// false.
    /// </summary>
    public bool removeInactive = true;

    [Space(30)]
    public PrefabBounds[] prefabBoundsList;

    [Space(30)]
    public bool removeCloneWord;

    /// <summary>
    /// Appends the entry's index, not the prefab index, and only on the prefab-array path; with
    /// both flags set, "Crate(Clone)" spawned by entry 4 becomes "Crate 4".
    /// </summary>
    public bool addNumber;

    [Space(30)]
    public Array delayedMsg;

    [Space(30)]
    public bool newObjThisFrame;

    [Space(30)]
    public bool debug;

    /// <summary>
    /// FindGameObjectWithTag yields null when no object has the tag, and Update keeps calling this
    /// while player is null.
    /// </summary>
    public void GetPlayer()
    {
        player = GameObject.FindGameObjectWithTag(playerTag);
    }

    /// <summary>
    /// Sent through SendMessage after any LoadPrefabByBounds spawns something, so entries whose
    /// required object is missing search for it by name.
    /// </summary>
    public void NewObj()
    {
        newObjThisFrame = true;
    }

    /// <summary>
    /// Marks every entry with this ID. With forceLoadTime 0, Update treats the player as inside the
    /// load boxes at any Time.time above 0, for as long as forceLoad stays set. The entry can then
    /// spawn, and the destroy boxes will not unload it.
    /// </summary>
    public void ForceLoadID(int ID)
    {
        for (var a = 0; a < prefabBoundsList.Length; a++)
            if (prefabBoundsList[a].ID == ID)
            {
                prefabBoundsList[a].forceLoad = true;
                prefabBoundsList[a].forceLoadTime = 0;
            }
    }

    /// <summary>
    /// Moves the anchor transform of every matching entry, which shifts where it spawns and, with
    /// useTransformAsBoundsCenter, where its boxes sit.
    /// </summary>
    public void SetPosID(int ID, Vector3 pos)
    {
        for (var a = 0; a < prefabBoundsList.Length; a++)
            if (prefabBoundsList[a].ID == ID)
                prefabBoundsList[a].useTransformPosition.position = pos;
    }

    /// <summary>
    /// Finds the player before the first Update and gives delayedMsg an empty queue.
    /// </summary>
    public void Start()
    {
        GetPlayer();
        delayedMsg = new Array();
    }

    /// <summary>
    /// Sets up a freshly spawned instance from entry ID's settings. prefabID is the prefab-array
    /// index or, on the prefab-list path, the child slot index, and is only used to pick materials
    /// from changeMaterialByID. Steps run in a fixed order, so later steps such as renaming and
    /// messaging see the earlier results.
    /// </summary>
    public void ApplyChanges(int ID, GameObject newPrefab, int prefabID)
    {
        // Collected once up front, root included, and reused by the name searches for body parts
        // and escape markers.
        var manyTransforms = newPrefab.GetComponentsInChildren<Transform>();
        if (prefabBoundsList[ID].changeScale)
            newPrefab.transform.localScale = prefabBoundsList[ID].scale;

        if (prefabBoundsList[ID].bodyParts != null)
        {
            // Gives the first ChangeProportions found the entry's bodyParts array, then fills each
            // part's transform with the first transform whose lowercase name contains the
            // lowercase transformName. For example, "head" matches "Bip Head". Parts with no match
            // keep their previous transform.
            var changeBodyProps = newPrefab.GetComponentInChildren<ChangeProportions>();
            if (changeBodyProps != null)
            {
                changeBodyProps.bodyParts = prefabBoundsList[ID].bodyParts;
                for (var b = 0; b < changeBodyProps.bodyParts.Length; b++)
                {
                    var bodyPartName = changeBodyProps.bodyParts[b].transformName.ToLower();
                    for (var a = 0; a < manyTransforms.Length; a++)
                        if (manyTransforms[a].name.ToLower().Contains(bodyPartName))
                        {
                            changeBodyProps.bodyParts[b].transform = manyTransforms[a];
                            break;
                        }
                }
            }
        }

        Transform[] tempTransArray = null;
        // Turns the anchor's direct children, in sibling order, into a Transform array that feeds
        // the escape locations and patrol points below.
        if (prefabBoundsList[ID].useChildren)
        {
            var children = new Array();
            for (var a = 0; a < prefabBoundsList[ID].useTransformPosition.childCount; a++)
                children.Push(prefabBoundsList[ID].useTransformPosition.GetChild(a));
            tempTransArray = children.ToBuiltin(typeof(Transform)) as Transform[];
            prefabBoundsList[ID].escapeLocation = tempTransArray;
        }

        if (prefabBoundsList[ID].setEscapeLocation)
        {
            if (prefabBoundsList[ID].useChildren)
                prefabBoundsList[ID].escapeLocation = tempTransArray;
            var posList = new Array();
            // Pairs the i-th IsWorldPosition found under an "escape location" name with the i-th
            // escapeLocation transform, stopping when the locations run out; with 3 markers and 2
            // locations, the third marker is left unset.
            for (var a = 0; a < manyTransforms.Length; a++)
                if (manyTransforms[a].name.ToLower().Contains("escape location"))
                {
                    var worldPos = manyTransforms[a].GetComponent<IsWorldPosition>();
                    if (worldPos != null)
                        posList.Push(worldPos);
                }
            for (var a = 0; a < posList.length; a++)
                if (a < prefabBoundsList[ID].escapeLocation.Length)
                {
                    var isTransformObj = (IsWorldPosition) posList[a];
                    isTransformObj.worldPosition = prefabBoundsList[ID].escapeLocation[a].position;
                    isTransformObj.setExternally = true;
                }
                else
                {
                    break;
                }
        }

        if (prefabBoundsList[ID].setPatrolPoints)
        {
            if (prefabBoundsList[ID].useChildren)
                prefabBoundsList[ID].patrolPoints = tempTransArray;
            var patrolScript = newPrefab.GetComponentInChildren<PatrolAI>();
            if (patrolScript != null)
            {
                // Positions are copied once at spawn, so later moves of the patrol transforms do
                // not reach the PatrolAI.
                patrolScript.points = new Vector3[prefabBoundsList[ID].patrolPoints.Length];
                for (var i = 0; i < patrolScript.points.Length; i++)
                    patrolScript.points[i] = prefabBoundsList[ID].patrolPoints[i].position;
            }
        }

        var rends = newPrefab.GetComponentsInChildren<Renderer>();
        for (var a = 0; a < rends.Length; a++)
        {
            // Renderers named exactly "Shadow", or whose name contains "Baloon" or any ignore
            // string, keep their materials.
            if (rends[a].gameObject.name == "Shadow" || rends[a].gameObject.name.Contains("Baloon"))
                continue;
            var ignored = false;
            for (var b = 0; b < prefabBoundsList[ID].changeMaterial_IgnoreString.Length; b++)
                if (rends[a].gameObject.name.Contains(prefabBoundsList[ID].changeMaterial_IgnoreString[b]))
                    ignored = true;
            if (ignored)
                continue;
            if (prefabBoundsList[ID].changeMaterial != null)
                rends[a].material = prefabBoundsList[ID].changeMaterial;
            // Applied after changeMaterial, so a matching prefabID overrides it; if several
            // entries match, the last one wins.
            if (prefabBoundsList[ID].changeMaterialByID != null)
                for (var b = 0; b < prefabBoundsList[ID].changeMaterialByID.Length; b++)
                    if (prefabID == prefabBoundsList[ID].changeMaterialByID[b].prefabID)
                        rends[a].material = prefabBoundsList[ID].changeMaterialByID[b].newMaterial;
        }

        // DontRequireReceiver lets a broadcast that no script on the instance handles pass without
        // an error.
        if (prefabBoundsList[ID].sendMsgFloat != null)
            for (var a = 0; a < prefabBoundsList[ID].sendMsgFloat.Length; a++)
                newPrefab.BroadcastMessage(prefabBoundsList[ID].sendMsgFloat[a].methodName, prefabBoundsList[ID].sendMsgFloat[a].methodValue, SendMessageOptions.DontRequireReceiver);
        if (prefabBoundsList[ID].sendMsgSimple != null)
            for (var a = 0; a < prefabBoundsList[ID].sendMsgSimple.Length; a++)
                newPrefab.BroadcastMessage(prefabBoundsList[ID].sendMsgSimple[a].methodName, SendMessageOptions.DontRequireReceiver);
        if (prefabBoundsList[ID].sendMsgVector3 != null)
            for (var a = 0; a < prefabBoundsList[ID].sendMsgVector3.Length; a++)
                newPrefab.BroadcastMessage(prefabBoundsList[ID].sendMsgVector3[a].methodName, prefabBoundsList[ID].sendMsgVector3[a].methodValue, SendMessageOptions.DontRequireReceiver);
        if (prefabBoundsList[ID].sendMsgColor != null)
            for (var a = 0; a < prefabBoundsList[ID].sendMsgColor.Length; a++)
                newPrefab.BroadcastMessage(prefabBoundsList[ID].sendMsgColor[a].methodName, prefabBoundsList[ID].sendMsgColor[a].methodValue, SendMessageOptions.DontRequireReceiver);

        if (prefabBoundsList[ID].setName != string.Empty)
            newPrefab.name = prefabBoundsList[ID].setName;

        // When dynamicShade runs after the level shade, meshFilters and skinnedMesh hold its results, reused
        // below for render queue.
        var shadeScript = FindObjectOfType<VertexColorShade>();
        // Left null when neither shading option runs, in which case the render queue step fetches
        // them itself.
        MeshFilter[] meshFilters = null;
        SkinnedMeshRenderer skinnedMesh = null;
        if (shadeScript != null)
        {
            if (prefabBoundsList[ID].ApplyLevelVColorShade)
            {
                meshFilters = newPrefab.GetComponentsInChildren<MeshFilter>();
                if (meshFilters != null)
                    for (var a = 0; a < meshFilters.Length; a++)
                        shadeScript.ApplyColsToMesh(meshFilters[a]);
                // GetComponentInChildren returns a single SkinnedMeshRenderer, so only the first
                // one in the hierarchy is shaded here and given a render queue below.
                skinnedMesh = newPrefab.GetComponentInChildren<SkinnedMeshRenderer>();
                if (skinnedMesh != null)
                    shadeScript.ApplyColsToMesh(skinnedMesh);
            }
            if (prefabBoundsList[ID].dynamicShade)
            {
                meshFilters = newPrefab.GetComponentsInChildren<MeshFilter>();
                if (meshFilters != null)
                    for (var a = 0; a < meshFilters.Length; a++)
                        shadeScript.AddDynamic(meshFilters[a]);
                skinnedMesh = newPrefab.GetComponentInChildren<SkinnedMeshRenderer>();
                if (skinnedMesh != null)
                    shadeScript.AddDynamic(skinnedMesh);
            }
        }

        // doNotRemove overrides removeInactive with false for this entry's registration.
        if (setActiveManager && !prefabBoundsList[ID].skipActiveMng)
        {
            var smScript = FindObjectOfType<SetActiveManager>();
            if (smScript != null)
                if (prefabBoundsList[ID].doNotRemove)
                    smScript.RegisterObj(newPrefab, false);
                else
                    smScript.RegisterObj(newPrefab, removeInactive);
        }

        if (prefabBoundsList[ID].connectAnchor)
        {
            var setAnchor = newPrefab.GetComponent<ConfigurableJoint>();
            if (setAnchor != null)
            {
                // Automatic configuration is turned off so the explicit anchor, the spawn position
                // plus connectAnchorOffset, is kept.
                setAnchor.autoConfigureConnectedAnchor = false;
                setAnchor.connectedAnchor = newPrefab.transform.position + prefabBoundsList[ID].connectAnchorOffset;
            }
        }

        if (prefabBoundsList[ID].sendMessageTo != null)
            for (var a = 0; a < prefabBoundsList[ID].sendMessageTo.Length; a++)
            {
                // With search set, the target is looked up by name on every spawn, and the stored
                // obj is overwritten even when the lookup finds nothing.
                if (prefabBoundsList[ID].sendMessageTo[a].search)
                    prefabBoundsList[ID].sendMessageTo[a].obj = GameObject.Find(prefabBoundsList[ID].sendMessageTo[a].searchString);
                if (prefabBoundsList[ID].sendMessageTo[a].obj != null)
                    if (prefabBoundsList[ID].sendMessageTo[a].valIsNewPrefab)
                        prefabBoundsList[ID].sendMessageTo[a].obj.BroadcastMessage(prefabBoundsList[ID].sendMessageTo[a].message, newPrefab);
                    else
                        prefabBoundsList[ID].sendMessageTo[a].obj.BroadcastMessage(prefabBoundsList[ID].sendMessageTo[a].message);
                else
                {
                    // A target not yet in the scene gets the message queued with the spawned
                    // instance, and Update retries the name search on later frames.
                    var delayObj = new Obj_SendMsg_Delay();
                    delayObj.message = prefabBoundsList[ID].sendMessageTo[a].message;
                    delayObj.searchString = prefabBoundsList[ID].sendMessageTo[a].searchString;
                    delayObj.valIsNewPrefab = prefabBoundsList[ID].sendMessageTo[a].valIsNewPrefab;
                    delayObj.newPrefab = newPrefab;
                    delayedMsg.Add(delayObj);
                    Debug.Log(newPrefab.name + " tried to send message to target obj but it is null. Waiting frame...");
                }
            }

        // Adds a RenderQueue component where one is missing, on every mesh filter object and on
        // the first skinned mesh, and sets its queue to renderQueue_Val cast to int.
        if (prefabBoundsList[ID].renderQueue)
        {
            RenderQueue renderQueue;
            if (meshFilters == null)
                meshFilters = newPrefab.GetComponentsInChildren<MeshFilter>();
            if (meshFilters != null)
                for (var a = 0; a < meshFilters.Length; a++)
                {
                    renderQueue = meshFilters[a].GetComponent<RenderQueue>();
                    if (renderQueue == null)
                        renderQueue = meshFilters[a].gameObject.AddComponent<RenderQueue>();
                    renderQueue.queue = (int) prefabBoundsList[ID].renderQueue_Val;
                }
            if (skinnedMesh == null)
                skinnedMesh = newPrefab.GetComponentInChildren<SkinnedMeshRenderer>();
            if (skinnedMesh != null)
            {
                renderQueue = skinnedMesh.GetComponent<RenderQueue>();
                if (renderQueue == null)
                    renderQueue = skinnedMesh.gameObject.AddComponent<RenderQueue>();
                renderQueue.queue = (int) prefabBoundsList[ID].renderQueue_Val;
            }
        }
    }

    /// <summary>
    /// Runs the delayed message queue first, then walks every entry to decide whether to spawn,
    /// keep or remove its instances.
    /// </summary>
    public void Update()
    {
        // Walks the queue from the end so that RemoveAt does not shift items not yet visited. An
        // item's first pass only marks waitedFrame. Later passes search for the target and send
        // and remove the item on success, or log and retry on the next frame.
        var removeMsgsAt = delayedMsg.length - 1;
        while (removeMsgsAt >= 0)
        {
            var tempSendMsg = (Obj_SendMsg_Delay) delayedMsg[removeMsgsAt];
            if (tempSendMsg.waitedFrame)
            {
                var tempObj = GameObject.Find(tempSendMsg.searchString);
                if (tempObj != null)
                {
                    if (tempSendMsg.valIsNewPrefab)
                        tempObj.BroadcastMessage(tempSendMsg.message, tempSendMsg.newPrefab);
                    else
                        tempObj.BroadcastMessage(tempSendMsg.message);
                    delayedMsg.RemoveAt(removeMsgsAt);
                }
                else
                    Debug.Log("Frame Wait failed. " + tempSendMsg.newPrefab.name + " tried to send message to target obj but it is null.");
            }
            else
                tempSendMsg.waitedFrame = true;
            removeMsgsAt--;
        }

        if (player == null)
            GetPlayer();
        var originalCenter = new Vector3();
        var lookForNewObj = newObjThisFrame;
        newObjThisFrame = false;

        // An entry that requires an object still missing skips all bounds work, and searches by
        // name only on Updates after NewObj was called; once the object is found, the entry
        // follows the normal path.
        for (var a = 0; a < prefabBoundsList.Length; a++)
            if (prefabBoundsList[a].requireObjPresent && prefabBoundsList[a].requireObjP_obj == null)
            {
                if (lookForNewObj)
                    prefabBoundsList[a].requireObjP_obj = GameObject.Find(prefabBoundsList[a].requireObjP_FindName);
            }
            else
            {
                // Disabled entries keep their instances and flags untouched.
                if (prefabBoundsList[a].disable) continue;
                prefabBoundsList[a].playerInLoadBounds = false;
                if (player != null)
                    for (var b = 0; b < prefabBoundsList[a].loadBounds.Length; b++)
                    {
                        // Bounds is a struct held in the array, so its center is shifted in place
                        // by the anchor's position for the test and restored afterwards; this
                        // keeps the offset from piling up across frames. For example, center
                        // (0,2,0) with the anchor at (10,0,5) tests around (10,2,5).
                        originalCenter = prefabBoundsList[a].loadBounds[b].center;
                        if (prefabBoundsList[a].useTransformAsBoundsCenter && prefabBoundsList[a].useTransformPosition != null)
                            prefabBoundsList[a].loadBounds[b].center = prefabBoundsList[a].loadBounds[b].center + prefabBoundsList[a].useTransformPosition.position;
                        if (prefabBoundsList[a].loadBounds[b].Contains(player.transform.position))
                            prefabBoundsList[a].playerInLoadBounds = true;
                        prefabBoundsList[a].loadBounds[b].center = originalCenter;
                        if (prefabBoundsList[a].playerInLoadBounds)
                            break;
                    }
                // Reads as Time.time > forceLoadTime.
                if (prefabBoundsList[a].forceLoad && !(Time.time <= prefabBoundsList[a].forceLoadTime))
                    prefabBoundsList[a].playerInLoadBounds = true;

                if (!prefabBoundsList[a].loaded)
                {
                    // The PlayerPrefs key is built and read once per entry, and gameVal is cached
                    // after that. An entry whose value differs is skipped every frame, including
                    // the firstFrame assignment at the end.
                    if (prefabBoundsList[a].requireGameVal)
                    {
                        if (!prefabBoundsList[a].gotGameVal)
                        {
                            prefabBoundsList[a].gotGameVal = true;
                            var name = string.Empty;
                            if (prefabBoundsList[a].addGameLevelString > 0)
                            {
                                var gameString = "0";
                                var gameScript = FindObjectOfType<HoldGlobalValues>();
                                if (gameScript != null)
                                    gameString = gameScript.currentGame.ToString();
                                // For example, currentGame 2, level string 3 and name "Door" give
                                // the key "Game 2 - Level 3 - Door"; without a HoldGlobalValues,
                                // the game part is "0".
                                name += "Game " + gameString + " - " + "Level " + prefabBoundsList[a].addGameLevelString + " - ";
                            }
                            name += prefabBoundsList[a].requireGameVal_Name;
                            // PlayerPrefs.GetInt returns 0 for a key that was never saved.
                            prefabBoundsList[a].gameVal = PlayerPrefs.GetInt(name);
                        }
                        if (prefabBoundsList[a].gameVal != prefabBoundsList[a].requireGameVal_Value)
                            continue;
                    }
                    // Spawns once per entry, unless loadBackIfDestroyed lets it spawn again after
                    // being unloaded.
                    if (!prefabBoundsList[a].loadedOnce || prefabBoundsList[a].loadBackIfDestroyed)
                        if (prefabBoundsList[a].playerInLoadBounds || loadEverythingOnStart)
                        {
                            if (prefabBoundsList[a].useTimedDestroy && prefabBoundsList[a].usingTimedDestroy && prefabBoundsList[a].instances != null)
                            {
                                // Re-entering while a timed destroy is pending cancels the timers on
                                // the instances still alive and keeps them in place of a new spawn.
                                prefabBoundsList[a].usingTimedDestroy = false;
                                // If every instance has already been destroyed, nothing is kept
                                // and a fresh spawn follows.
                                var keptInstances = false;
                                for (var i = 0; i < prefabBoundsList[a].instances.Length; i++)
                                    if (prefabBoundsList[a].instances[i] != null)
                                    {
                                        var pendingDestroy = prefabBoundsList[a].instances[i].GetComponent<TimedDestroy>();
                                        if (pendingDestroy != null)
                                            Destroy(pendingDestroy);
                                        keptInstances = true;
                                    }
                                if (keptInstances)
                                {
                                    prefabBoundsList[a].loaded = true;
                                    continue;
                                }
                            }
                            // Collects this spawn's instances from either path; the result becomes
                            // the entry's instances array.
                            var existingObjs = new Array();
                            if (prefabBoundsList[a].usePrefabObjList)
                                SpawnUsingPrefabObjList(a, existingObjs);
                            else if (prefabBoundsList[a].prefab != null && prefabBoundsList[a].prefab.Length > 0)
                                for (var b = 0; b < prefabBoundsList[a].prefab.Length; b++)
                                {
                                    GameObject newPrefab = null;
                                    newPrefab = (GameObject) Instantiate(prefabBoundsList[a].prefab[b]);
                                    if (removeCloneWord)
                                        newPrefab.name = newPrefab.name.Replace("(Clone)", string.Empty);
                                    if (addNumber)
                                        newPrefab.name = newPrefab.name + " " + a;

                                    // Without an anchor, or with leavePrefabDefaultPosition, the
                                    // instance keeps the prefab's own stored transform values.
                                    if (prefabBoundsList[a].useTransformPosition != null && !prefabBoundsList[a].leavePrefabDefaultPosition)
                                    {
                                        newPrefab.transform.position = prefabBoundsList[a].useTransformPosition.position;
                                        if (prefabBoundsList[a].useTransformRotation)
                                            newPrefab.transform.rotation = prefabBoundsList[a].useTransformPosition.rotation;
                                        if (prefabBoundsList[a].useTransformScale)
                                            newPrefab.transform.localScale = prefabBoundsList[a].useTransformPosition.localScale;
                                    }
                                    // ApplyChanges gets b, the prefab index, as prefabID.
                                    ApplyChanges(a, newPrefab, b);
                                    existingObjs.Push(newPrefab);
                                }

                            prefabBoundsList[a].instances = new GameObject[existingObjs.length];
                            prefabBoundsList[a].instances = existingObjs.ToBuiltin(typeof(GameObject)) as GameObject[];
                            prefabBoundsList[a].loaded = true;
                            prefabBoundsList[a].loadedOnce = true;
                            // SendMessage on each loader's GameObject, this one included, sets
                            // newObjThisFrame there.
                            var scripts = FindObjectsOfType<LoadPrefabByBounds>();
                            for (var b = 0; b < scripts.Length; b++)
                                scripts[b].gameObject.SendMessage("NewObj");
                        }
                }
                // is loaded
                else if (!loadEverythingOnStart && prefabBoundsList[a].instances != null && !prefabBoundsList[a].playerInLoadBounds && player != null && prefabBoundsList[a].destroyIfOutside != null && prefabBoundsList[a].destroyIfOutside.Length != 0)
                {
                    // The player must also be outside every destroyIfOutside box, tested with the
                    // same center shift and restore as the load boxes.
                    var outOfBounds = true;
                    for (var b = 0; b < prefabBoundsList[a].destroyIfOutside.Length; b++)
                    {
                        originalCenter = prefabBoundsList[a].destroyIfOutside[b].center;
                        if (prefabBoundsList[a].useTransformAsBoundsCenter && prefabBoundsList[a].useTransformPosition != null)
                            prefabBoundsList[a].destroyIfOutside[b].center = prefabBoundsList[a].destroyIfOutside[b].center + prefabBoundsList[a].useTransformPosition.position;
                        if (prefabBoundsList[a].destroyIfOutside[b].Contains(player.transform.position))
                            outOfBounds = false;
                        prefabBoundsList[a].destroyIfOutside[b].center = originalCenter;
                        if (!outOfBounds)
                            break;
                    }
                    if (outOfBounds)
                    {
                        if (prefabBoundsList[a].instances != null)
                        {
                            var takeAwayFreeMem = false;
                            // Without timed destroy, each instance is destroyed now. With it,
                            // TimedDestroy timers set to timedDestroyDelay are added only if none
                            // are pending, and usingTimedDestroy lets a re-entry cancel them.
                            for (var i = 0; i < prefabBoundsList[a].instances.Length; i++)
                                if (!prefabBoundsList[a].useTimedDestroy)
                                    Destroy(prefabBoundsList[a].instances[i]);
                                else if (!prefabBoundsList[a].usingTimedDestroy)
                                {
                                    takeAwayFreeMem = true;
                                    var timedDestroy = prefabBoundsList[a].instances[i].AddComponent<TimedDestroy>();
                                    timedDestroy.destroyTriggerTime = prefabBoundsList[a].timedDestroyDelay;
                                }
                            if (takeAwayFreeMem)
                                prefabBoundsList[a].usingTimedDestroy = true;
                            if (!prefabBoundsList[a].firstFrame)
                                prefabBoundsList[a].loaded = false;
                        }
                        if (freeMem) // free mem
                            Resources.UnloadUnusedAssets();
                        // Cleared in every case, so the entry can be spawned or revived the next
                        // time the player is inside a load box.
                        prefabBoundsList[a].loaded = false;
                    }
                }
                // Set after each entry's first full pass; the unload branch reads it.
                prefabBoundsList[a].firstFrame = true;
            }
    }

    /// <summary>
    /// For every child of the entry's anchor, spawns each prefab in that child's PrefabObjs list at
    /// the child's position, copying rotation and scale according to the entry's flags. The child's
    /// index is passed to ApplyChanges as prefabID, so changeMaterialByID matches by child slot.
    /// New objects are pushed into addToArray for the caller, and addNumber is not applied on this
    /// path.
    /// </summary>
    public void SpawnUsingPrefabObjList(int ID, Array addToArray)
    {
        GameObject newObj = null;
        // Without an anchor that has children there is nothing to place, so only a log message is
        // written.
        if (prefabBoundsList[ID].useTransformPosition == null || (prefabBoundsList[ID].useTransformPosition != null && prefabBoundsList[ID].useTransformPosition.childCount == 0))
            Debug.Log(transform.name + ": Can't use prefab obj list without asigning a parent to the prefab objs. ID: " + ID);
        else
        {
            for (var a = 0; a < prefabBoundsList[ID].useTransformPosition.childCount; a++)
            {
                var child = prefabBoundsList[ID].useTransformPosition.GetChild(a);
                var prefabObjs = child.GetComponent<PrefabObjs>();
                if (prefabObjs != null)
                {
                    var childList = prefabObjs.prefabObjs;
                    if (childList != null)
                    {
                        for (var b = 0; b < childList.Length; b++)
                        {
                            newObj = (GameObject) Instantiate(childList[b]);
                            if (removeCloneWord)
                                newObj.name = newObj.name.Replace("(Clone)", string.Empty);
                            // Position always comes from the child here, unlike the prefab-array
                            // path, which honours leavePrefabDefaultPosition.
                            newObj.transform.position = child.position;
                            if (prefabBoundsList[ID].useTransformRotation)
                                newObj.transform.rotation = child.rotation;
                            if (prefabBoundsList[ID].useTransformScale)
                                newObj.transform.localScale = child.localScale;
                            ApplyChanges(ID, newObj, a);
                            addToArray.Push(newObj);
                        }
                    }
                    else
                        Debug.Log(child.name + " has a prefabObj, but the script has no prefabs defined.");
                }
                else
                    Debug.Log(child.name + " should have a prefabObj script attached.");
            }
        }
    }

    public void OnDrawGizmosSelected()
    {
    }

    public void Main()
    {
    }
}
