/*
 * Builds one combined text mesh out of per-character template objects. SetText runs as a coroutine
 * from Start, and again from Update whenever updateText is set. It gathers templates, clones the
 * matching template for each character, then destroys the templates and merges the clones through
 * CombineMesh. The resulting renderer is passed to the configured SendMessage targets and then
 * gets optional colour, visibility and transform settings.
 */
using System;
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class FontMeshArrange_SendMsg
{
	public string[] msgs;
	
	public GameObject[] sendObjs;
	
	[Space(15)]
	public bool searchSendObjs;
	
	public string[] searchNames;
	public FontMeshArrange_SendMsg() {}
}

[Serializable]
public class FontMeshArrange : MonoBehaviour
{
	public string[] text;
	
	[Space(20)]
	public Transform[] chars;
	
	public GameObject charsPrefab;
	
	[Space(20)]
	public bool centerText = true;
	
	[Space(20)]
	public bool invertCharOrder;
	
	[Space(20)]
	public float addIsometricHeight;
	
	[Space(20)]
	public float textWidth = 0.1f;
	
	public float lineHeight = 0.4f;
	
	[Space(20)]
	public CombineMesh combineMesh;
	
	[Space(20)]
	public GameObject textObj;
	
	[Space(20)]
	public bool addRenderQueue;
	
	public int queue = 3020;
	
	[Space(20)]
	public bool parentToCamera;
	
	public Vector3 camLocalPos = new Vector3(0,0,5);
	
	public Vector3 camScale = new Vector3(0.6f,0.6f,0.6f);
	
	public Vector3 camLocalRot = new Vector3(0,180,0);
	
	[Space(20)]
	public Transform parentTo;
	
	[Space(20)]
	public FontMeshArrange_SendMsg[] sendRendMsgs;
	
	[Space(20)]
	public bool materialSetStartColor;
	
	public Color startColor;
	
	public bool disableRend;
	
	[Space(20)]
	public bool setLocalScale;
	
	public Vector3 setScale = Vector3.one;
	
	public bool setLocalPos;
	
	public Vector3 localPos;
	
	public bool setLocalRot;
	
	public Vector3 localRot;
	
	[Space(20)]
	public bool updateText;
	
	public virtual void  Start (){
		StartCoroutine(SetText());
	}
	
	public virtual void  Update (){
		if(updateText){
			updateText = false;
			// The default prefab is loaded only on this rebuild path; Start uses whatever
			// charsPrefab already holds.
			if(charsPrefab == null) charsPrefab = Resources.Load("Prefabs/GUI/Chars", typeof(GameObject)) as GameObject;
			StartCoroutine(SetText());
		}
	}
	
	public virtual IEnumerator  SetText (){
		bool cleared = new bool();
		if(combineMesh != null){
			combineMesh.Clear();
			cleared = true;
		}
		// The one-frame wait happens only when an earlier CombineMesh was cleared.
		if(cleared) yield return null;
		// Layout offsets below are added in world space, so rotation and scale are reset first to
		// keep them consistent.
		transform.eulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;
		if(charsPrefab == null) chars = GetComponentsInChildren<Transform>(); 
		else{
			GameObject charsPrefabInstance = Instantiate(charsPrefab);
			chars = charsPrefabInstance.GetComponentsInChildren<Transform>();
			// The template children are moved under this transform before the instance is
			// destroyed, so they survive.
			for(int i = 0; i < chars.Length; i++) chars[i].parent = transform;
			Destroy(charsPrefabInstance);
		}
		int firstChar = new int();
		int lastChar = new int();
		int charAdd = new int();
		for(int t = 0; t < text.Length; t++){
			float textLength = text[t].Length * textWidth;
			if(invertCharOrder){
				firstChar = text[t].Length - 1;
				lastChar = -1;
				charAdd = -1;
			}
			else{
				firstChar = 0;
				lastChar = text[t].Length;
				charAdd = 1;
			}
			// With invertCharOrder, "AB" visits i=1 and then i=0. Because position still uses i,
			// only the cloning order changes, not the layout.
			for(int i = firstChar; i != lastChar; i += charAdd){
				string currentChar = text[t].Substring(i, 1);
				for(int c = 0; c < chars.Length; c++){
					// Templates match by exact object name. A character with no template is
					// skipped but still occupies its slot, so the gap remains.
					if(currentChar == chars[c].name){
						Transform newChar = Instantiate(chars[c]) as Transform;
						// Characters advance along -x. For example, with textWidth 0.1 the third
						// character (i=2) on line t=1 sits at (-0.2, -0.4 + 2*addIsometricHeight,
						// 0).
						newChar.position = transform.position + new Vector3(-i * textWidth, (-t * lineHeight) + (i * addIsometricHeight), 0);
						if(centerText){
							Vector3 centeredPos = newChar.position;
							// Example: "ABCD" with width 0.1 gives textLength 0.4, so every
							// character shifts +0.2 and the x offsets run from 0.2 to -0.1.
							centeredPos.x = newChar.position.x + (textLength*0.5f);
							newChar.position = centeredPos;
						}
						newChar.parent = transform;
						break;
					}
				}
			}
		}
		for(int i = 0; i < chars.Length; i++){
			// Every template except this root is destroyed, leaving only the clones as children to
			// combine.
			if(chars[i] != transform){
				chars[i].parent = null;
				Destroy(chars[i].gameObject);
			}
		}
		combineMesh = GetComponent(typeof(CombineMesh)) as CombineMesh;
		if(combineMesh == null) combineMesh = gameObject.AddComponent(typeof(CombineMesh)) as CombineMesh;
		textObj = combineMesh.CombineChildren() as GameObject;
		textObj.transform.parent = transform;
		if(addRenderQueue){
			// A further RenderQueue component is added on every SetText run that has
			// addRenderQueue set.
			RenderQueue queueComp = gameObject.AddComponent(typeof(RenderQueue)) as RenderQueue;
			queueComp.queue = queue;
		}
		if(parentToCamera){
			transform.parent = Camera.main.transform;
			transform.localPosition = camLocalPos;
			transform.localEulerAngles = camLocalRot;
			transform.localScale = camScale;
		}
		else{
			if(parentTo != null) transform.parent = parentTo;
		}
		Renderer textObjRend = textObj.GetComponent(typeof(Renderer)) as Renderer;
		if(!RuntimeServices.EqualityOperator(sendRendMsgs, null)){
			for(int i = 0; i < sendRendMsgs.Length; i++){
				for(int m = 0; m < sendRendMsgs[i].msgs.Length; m++){
					for(int o = 0; o < sendRendMsgs[i].sendObjs.Length; o++){
						if(sendRendMsgs[i].sendObjs[o] != null) sendRendMsgs[i].sendObjs[o].SendMessage(sendRendMsgs[i].msgs[m], textObjRend);
					}
					if(sendRendMsgs[i].searchSendObjs){
						for(int x = 0; x < sendRendMsgs[i].searchNames.Length; x++){
							GameObject msgObj = GameObject.Find(sendRendMsgs[i].searchNames[x]);
							if(msgObj != null) msgObj.SendMessage(sendRendMsgs[i].msgs[m], textObjRend);
						}
					}
				}
			}
		}
		// These settings are applied after the messages are sent, so receivers see the renderer
		// before its colour and transform change.
		if(materialSetStartColor) textObjRend.material.color = startColor;
		if(disableRend) textObjRend.enabled = false;
		if(setLocalScale) textObj.transform.localScale = setScale;
		if(setLocalPos) textObj.transform.localPosition = localPos;
		if(setLocalRot) textObj.transform.localEulerAngles = localRot;
	}
	public FontMeshArrange() {}
}
