/*
 * Tints a renderer's material every frame from the state and position of a tracked character.
 * Start fills in default timer and lerp settings, finds the renderer and the scene's shading and
 * blend helpers, records the starting colour and calls GetPlayer. Update keeps retrying GetPlayer
 * on a timer until a character is found. It then chooses among vertex-colour shading, water,
 * sickness and flash tints, and pushes lerpVal.current into the blend property.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class ColorControl : MonoBehaviour
{
	public string property = "_Lerp";
	
	public bool blendTexture = true;
	
	public FloatLerp lerpVal;
	
	[Space(20)]
	public string objTag;
	
	[Space(20)]
	public LevelMatBlend lvlMatBlend;
	
	public bool ignoreMatBlend;
	
	public Transform character;
	
	[Space(20)]
	public Renderer useRenderer;
	
	[Space(20)]
	public string playerTag = "Player";
	
	[Space(20)]
	public bool useVCShade;
	
	public bool vcShadeForceFullAplha;
	
	[Space(20)]
	public bool useVCShadeLerpVal;
	
	public VertexColorShade vCSHade;
	
	[Space(10)]
	public bool lerpAsColor;
	
	public Color lightCol = Color.white;
	
	public Color shadowCol = new Color(0.6f,0.65f,0.7f);
	
	[Space(20)]
	public Color startColor;
	
	[Space(20)]
	public UnderWater underwater;
	
	public bool underWaterColor;
	
	public Health health;
	
	public bool sickColor;
	
	[Space(20)]
	public Timer getTimer;
	
	public float zScale = 1;
	
	[Space(20)]
	public bool flash;
	
	public int flashSpeed = 3;
	
	public bool flashColor;
	
	/// <summary>
	/// Prefers a Rigidbody under the parent as the character and uses that object's tag as objTag.
	/// It also picks up UnderWater and Health from the same parent. Otherwise it falls back to the
	/// first object tagged playerTag, and objTag then becomes this object's own tag. When neither
	/// is found, character stays null and Update retries.
	/// </summary>
	public virtual void  GetPlayer (){
		if(transform.parent != null){
			Rigidbody charControl = transform.parent.GetComponentInChildren(typeof(Rigidbody)) as Rigidbody;
			if(charControl != null){
				character = charControl.transform;
				objTag = character.tag;
			}
			underwater = transform.parent.GetComponentInChildren(typeof(UnderWater)) as UnderWater;
			health = transform.parent.GetComponentInChildren(typeof(Health)) as Health;
		}
		if(character == null){
			GameObject playerObj = GameObject.FindGameObjectWithTag(playerTag);
			if(playerObj != null){
				character = playerObj.transform;
				objTag = gameObject.tag;
			}
		}
	}
	
	public virtual void  Start (){
		if(RuntimeServices.EqualityOperator(lerpVal, null))
		    lerpVal = new FloatLerp();
		// A zero speed or interval counts as unset, so the defaults become 5 and 0.2.
		if(lerpVal.speed == 0) lerpVal.speed = 5;
		
		if(RuntimeServices.EqualityOperator(getTimer, null))
		    getTimer = new Timer();
		if(getTimer.every == 0) getTimer.every = 0.2f;
		
		if(useRenderer == null){
			// The search starts at the parent, so a sibling's renderer can be picked up.
			if(transform.parent != null) useRenderer = transform.parent.GetComponentInChildren(typeof(Renderer)) as Renderer;
			else useRenderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
		}
		if(useRenderer != null){
			// startColor is captured only when _Color exists; otherwise it keeps its serialized
			// value.
			if(useRenderer.material.HasProperty("_Color")) startColor = useRenderer.material.color; else Debug.Log(RuntimeServices.op_Addition(transform.name, " does not have property of name _Color, for the BlendColor.js script"));
		}
		vCSHade = GameObject.FindObjectOfType(typeof(VertexColorShade)) as VertexColorShade;
		lvlMatBlend = GameObject.FindObjectOfType(typeof(LevelMatBlend)) as LevelMatBlend;
		GetPlayer();
		if(useRenderer != null){
			// This overrides the inspector value: blending is on exactly when the material has the
			// property.
			if(useRenderer.material.HasProperty(property)) blendTexture = true; else blendTexture = false;
		}
	}
	
	public virtual void  Update (){
		lerpVal.Lerp();
		
		if(character == null){
			// The timer ticks only while no character is known, so the search runs every
			// getTimer.every interval rather than every frame.
			getTimer.Update();
			if(getTimer.current) GetPlayer();
		}
		if(character != null && useRenderer != null){
			
			if(underwater != null && underwater.changeColor && underwater.isUnderwater.current) underWaterColor = true; else underWaterColor = false;
			if(health != null && health.sick.current) sickColor = true;
			// Together with the line above, sickColor ends true only when health exists and
			// sick.current is true.
			if(health == null || health.sick.current != true){
				sickColor = false;
			}
			
			// Sets the blend target from the global curve sampled at the character's x. A
			// vertex-colour lerp value further down can overwrite it.
			if(!ignoreMatBlend && lvlMatBlend != null) lerpVal.target = lvlMatBlend.globalCurve.Evaluate(character.position.x);
			
			
			if(vCSHade != null){
				if(useVCShade){
					// Water and sickness tints take priority over shading; the shade of the start
					// colour is sampled every third frame to save work.
					if(!underWaterColor && !sickColor && Time.frameCount % 3 == 0){
						Color retCol = vCSHade.GetColorOnPos(character.position, startColor, objTag);
						if(vcShadeForceFullAplha) retCol.a = 1;
						useRenderer.material.color = retCol;
					}
				}
				else{
					// Checking flashColor stops this reset from wiping the flash tint mid-blink.
					if(!underWaterColor && !sickColor && !flashColor) useRenderer.material.color = startColor;
				}
				if(useVCShadeLerpVal){
					if(lerpAsColor){
						// A sampled 0 gives shadowCol and 1 gives lightCol; 0.5 gives the midpoint
						// between them.
						if(!underWaterColor && !sickColor) useRenderer.material.color = Color.Lerp(shadowCol, lightCol, vCSHade.GetMatLerpValue(character.position, objTag));
					}
					else lerpVal.target = vCSHade.GetMatLerpValue(character.position, objTag);
				}
			}
			else{
				if(!underWaterColor && !sickColor && !flashColor) useRenderer.material.color = startColor;
			}
			
			if(blendTexture){
				if(Time.frameCount % 3 == 0) useRenderer.material.SetFloat(property, lerpVal.current);
			}
			
			// Flashing is cancelled once health reaches zero.
			if(health != null && health.health <= 0 ) flash = false;
			if(flash){
				// With flashSpeed 3 the tint toggles every third frame, so one on/off cycle spans
				// six frames.
				if(Time.frameCount % flashSpeed == 0){
					flashColor = !flashColor;
					if(flashColor) useRenderer.material.color = new Color(0.9f, 0.95f, 1, 0.5f);
					else{
						// When not flashing, it returns to the water colour; this branch reads
						// underwater, when present, even when only sickness is active.
						if(!underWaterColor && !sickColor) useRenderer.material.color = startColor;
						else if(underwater != null) useRenderer.material.color = underwater.waterColor;
					}
				}
			}
			else{
				flashColor = false;
			}
		}
	}
	
	public virtual void  SetColor ( Color newColor  ){
		// Later Update branches can overwrite this colour on the next frame.
		useRenderer.material.color = newColor;
	}
	public ColorControl() {}
}
