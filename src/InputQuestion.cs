/*
 * Pops up a question sign with fading text, button and dialog renderers, and can swap its text
 * line. Code outside sets showingSign.current. On its rising edge the sign scales up, plays the
 * question sound and darkens the screen; on its falling edge it shrinks and undarkens. SetTextLine
 * queues a line that FixedUpdate applies once the sign is nearly full size. ChangeText builds a
 * new text object from a prefab, registers GetText on this object as its first message, and
 * destroys the old text.
 */
using UnityEngine;

[System.Serializable]
public class InputQuestion : MonoBehaviour
{
	#region Variables
	
	public ToggleBoolean showingSign;
	public Vector3Lerp scaleControl;
	public Vector3 defaultScale;
	
	[Space(30)]
	public GameObject textObj;
	public Renderer textRenderer;
	public float textWidth;
	public float lineHeight;
	public int textMaterialID = 0;
	
	public Vector3 textObj_DefaultLocalPos;
	public Quaternion textObj_DefaultLocalRot;
	public Vector3 textObj_DefaultLocalScale;
	
	[Space(30)]
	public Renderer buttonsRenderer;
	public Renderer[] dialogRenderers;
	public FloatLerp textFade;
	public float textFadeDelayDuration = 1;
	public string propertyName = "_Color";
	
	public AudioSource questionAudio;
	
	public bool ready;
	public bool hidden;
	
	public Pause pause;
	
	[Space(30)]
	public GameObject textPrefab;
	public bool setNewText;
	public string[] setText;
	
	#endregion
	
	/// <summary>
	/// Rebuilds dialogRenderers without any null or destroyed entries and appends newRend at the
	/// end.
	/// </summary>
	public virtual void AddDialogRend(Renderer newRend) {
		
		UnityScript.Lang.Array newDialogRends = new UnityScript.Lang.Array();
		
		foreach(Renderer rend in dialogRenderers){
			if(rend != null){
				newDialogRends.Add( rend );
			}
		}
		
		newDialogRends.Add( newRend );
		
		dialogRenderers = (Renderer[])newDialogRends.ToBuiltin(typeof(Renderer));
	}
	
	/// <summary>
	/// This only queues the line; the text is replaced later in FixedUpdate once the sign is ready.
	/// </summary>
	public virtual void SetTextLine(string newText) {
		
		setText = new string[1];
		
		setText[0] = newText;
		
		setNewText = true;
	}
	
	public virtual void ChangeText() {
		
		// The prefab is loaded from Resources on first use and kept for later calls.
		if(textPrefab == null)
			textPrefab = (GameObject)Resources.Load("Prefabs/GUI/Text", typeof(GameObject));
		
		GameObject newText = (GameObject)Instantiate(textPrefab);
		FontMeshArrange newTextArrange = newText.GetComponent<FontMeshArrange>();
		
		// Parent is read from textObj when one still exists.
		if(textObj != null)
			newText.transform.parent = textObj.transform.parent;
		
		//Transform Settings
		newTextArrange.setLocalScale = true;
		newTextArrange.setLocalRot = true;
		newTextArrange.setLocalPos = false;
		
		//Left Pos/Scale
		if(textObj == null){
			// With no old text object, the stored default position and scale are used; these come
			// from the last GetText call or from their serialized values.
			newText.transform.localPosition = textObj_DefaultLocalPos;
			newTextArrange.setScale = textObj_DefaultLocalScale;
		}
		else {
			
			newText.transform.localPosition = textObj.transform.localPosition;
			
			newTextArrange.setLocalScale = true;
			newTextArrange.setScale = textObj.transform.localScale;
		}
		
		newTextArrange.text = setText;
		// This writes the first slot of sendRendMsgs, so the prefab needs at least one entry
		// there, with at least one msgs entry and one sendObjs entry.
		newTextArrange.sendRendMsgs[0].msgs[0] = "GetText";
		
		newTextArrange.sendRendMsgs[0].sendObjs[0] = gameObject;
		
		newTextArrange.textWidth = textWidth;
		newTextArrange.lineHeight = lineHeight;
		
		// The old object is destroyed only after its transform has been copied; textRenderer is
		// replaced when GetText runs.
		UnityEngine.Object.Destroy(textObj);
	}
	
	public virtual void GetText(Renderer newRend) {
		
		// Records the renderer and transform of the new text, plus its width and line height when
		// it has a FontMeshArrange. The next ChangeText can then match them even after this object
		// is gone.
		textRenderer = newRend;
		
		textObj = newRend.gameObject;
		
		textObj_DefaultLocalPos = textObj.transform.localPosition;
		textObj_DefaultLocalRot = textObj.transform.localRotation;
		textObj_DefaultLocalScale = textObj.transform.localScale;
		
		FontMeshArrange newTextArrange = textObj.GetComponent<FontMeshArrange>();
		
		if(newTextArrange){
			textWidth = newTextArrange.textWidth;
			lineHeight = newTextArrange.lineHeight;
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
		
		pause = GameObject.FindObjectOfType(typeof(Pause)) as Pause;
		
		defaultScale = transform.localScale;
		
		GameObject qSoundObj = GameObject.Find("Menu Sound");
		
		// When an object named Menu Sound exists, the AudioSource on the object named Question is
		// used; otherwise the one on this object is used. In either case questionAudio may stay
		// null.
		if(qSoundObj != null){
			GameObject qSoundObj2 = GameObject.Find("Question");
			
			if(qSoundObj2 != null)
				questionAudio = qSoundObj2.GetComponent<AudioSource>();
		}
		else
			questionAudio = GetComponent<AudioSource>();
	}
	
	public virtual void FixedUpdate () {
		
		// ready and hidden are measured from the previous step's scale, before the easing below
		// runs.
		ready = scaleControl.current.x > defaultScale.x * 0.9f;
		
		// A queued line waits until the sign's x scale is above 90 percent of its default.
		if(setNewText && ready){
			setNewText = false;
			
			ChangeText();
		}
		
		hidden = scaleControl.current.x < defaultScale.x * 0.05f;
		
		showingSign.Update();
		
		scaleControl.Lerp();
		textFade.Lerp();
		
		if(showingSign.toggledTrue){
			scaleControl.target = defaultScale;
			
			if(questionAudio != null)
				questionAudio.Play();
			
			// The screen is darkened or undarkened only when neither the pause menu nor the
			// inventory is open, so pause must have been found in Start.
			if(!pause.pause.current && !pause.inventory.show.current)
				pause.Darken();
		}
		
		if(showingSign.toggledFalse){
			scaleControl.target = Vector3.zero;
			
			if(!pause.pause.current && !pause.inventory.show.current)
				pause.UnDarken();
		}
		
		if(textRenderer)
			textRenderer.materials[textMaterialID].SetColor(propertyName, new Color(1, 1, 1, textFade.current));
		
		if(buttonsRenderer != null)
			buttonsRenderer.material.SetColor(propertyName, new Color(1, 1, 1, textFade.current));		
		
		foreach(Renderer rend in dialogRenderers)
			if(rend != null)
				rend.material.SetColor(propertyName, new Color(1, 1, 1, textFade.current));
		
		// Text fades in only after the sign has been showing for textFadeDelayDuration seconds:
		// shown at time 10 with a delay of 1, the fade starts at 11. It fades out as soon as
		// showingSign turns off.
		if(showingSign.current && Time.time > showingSign.toggledTrueTime + textFadeDelayDuration)
			textFade.target = 1;
		else
			textFade.target = 1-1;
		
		transform.localScale = scaleControl.current;
		
		// The test uses the length of the whole scale vector, so a uniform scale of 0.05, with a
		// length of about 0.087, already hides every renderer.
		if(transform.localScale.magnitude < 0.1f){
			if(textRenderer != null)
				textRenderer.enabled = false;
			
			if(buttonsRenderer != null)
				buttonsRenderer.enabled = false;
			
			foreach(Renderer rend in dialogRenderers){
				
				if(rend == null)
					continue;
				
				rend.enabled = false;
			}
		}
		
		else {
			if(textRenderer != null)
				textRenderer.enabled = true;
			
			if(buttonsRenderer != null)
				buttonsRenderer.enabled = true;
			
			foreach(Renderer rend in dialogRenderers){
				
				if(rend == null)
					continue;
				
				rend.enabled = true;
			}
		}
	}
}
