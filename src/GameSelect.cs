/*
 * Animates a three-entry game selection menu. Start copies controlSpeed into six Vector3Lerp
 * controls and records each bone's default local position; Update depends on both. Each frame the
 * selected bone grows to selectedGameBoneSize at its default spot, and the other two keep unit
 * scale and shift along x away from it. The same frame passes the selection and visibility to the
 * cursor and fades the menu and text materials toward opaque or transparent white.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GameSelect : MonoBehaviour
{
	public bool show;
	
	public int currentGame;
	
	public int currentRow;
	
	public GameSelect_Cursor cursor;
	
	public float selectedGameBoneSize = 1.2f;
	
	public float selectedGameBonePushOffset = 0.06f;
	
	public float controlSpeed = 10;
	
	public Vector3Lerp boneA_scaleControl;
	
	public Vector3Lerp boneB_scaleControl;
	
	public Vector3Lerp boneC_scaleControl;
	
	public Vector3Lerp boneA_posControl;
	
	public Vector3Lerp boneB_posControl;
	
	public Vector3Lerp boneC_posControl;
	
	public Vector3 boneA_DefaultLocalPos;
	
	public Vector3 boneB_DefaultLocalPos;
	
	public Vector3 boneC_DefaultLocalPos;
	
	public Transform boneA;
	
	public Transform boneB;
	
	public Transform boneC;
	
	public Renderer menuRenderer;
	
	public string propName = "_Color";
	
	public float menuColorBlendSpeed = 10;
	
	public Color menuCurrentColor;
	
	public Color menuTargetColor;
	
	public Renderer textARenderer;
	
	public Renderer textBRenderer;
	
	public Renderer textCRenderer;
	
	public UVFrameText textA;
	
	public UVFrameText textB;
	
	public UVFrameText textC;
	
	public virtual void  Start (){
		cursor = GetComponentInChildren(typeof(GameSelect_Cursor)) as GameSelect_Cursor;
		boneA_scaleControl.speed = controlSpeed;
		boneB_scaleControl.speed = controlSpeed;
		boneC_scaleControl.speed = controlSpeed;
		boneA_posControl.speed = controlSpeed;
		boneB_posControl.speed = controlSpeed;
		boneC_posControl.speed = controlSpeed;
		boneA_DefaultLocalPos = boneA.localPosition;
		boneB_DefaultLocalPos = boneB.localPosition;
		boneC_DefaultLocalPos = boneC.localPosition;
	}
	
	public virtual void  Update (){
		// A currentGame outside 0 to 2 matches no branch, so the targets keep their last values.
		if(currentGame == 0){
			boneA_scaleControl.target = Vector3.one * selectedGameBoneSize;
			boneB_scaleControl.target = Vector3.one;
			boneC_scaleControl.target = Vector3.one;
			boneA_posControl.target = boneA_DefaultLocalPos;
			// Example with offset 0.06: for game 0, B and C move -0.06 on x; for game 1, A moves
			// +0.06 and C moves -0.06.
			boneB_posControl.target = boneB_DefaultLocalPos + new Vector3(-selectedGameBonePushOffset, 0, 0);
			boneC_posControl.target = boneC_DefaultLocalPos + new Vector3(-selectedGameBonePushOffset, 0, 0);
		}
		if(currentGame == 1){
			boneA_scaleControl.target = Vector3.one;
			boneB_scaleControl.target = Vector3.one * selectedGameBoneSize;
			boneC_scaleControl.target = Vector3.one;
			boneA_posControl.target = boneA_DefaultLocalPos + new Vector3(selectedGameBonePushOffset, 0, 0);
			boneB_posControl.target = boneB_DefaultLocalPos;
			boneC_posControl.target = boneC_DefaultLocalPos + new Vector3(-selectedGameBonePushOffset, 0, 0);
		}
		if(currentGame == 2){
			boneA_scaleControl.target = Vector3.one;
			boneB_scaleControl.target = Vector3.one;
			boneC_scaleControl.target = Vector3.one * selectedGameBoneSize;
			boneA_posControl.target = boneA_DefaultLocalPos + new Vector3(selectedGameBonePushOffset, 0, 0);
			boneB_posControl.target = boneB_DefaultLocalPos + new Vector3(selectedGameBonePushOffset, 0, 0);
			boneC_posControl.target = boneC_DefaultLocalPos;
		}
		
		boneA_scaleControl.Lerp();
		boneB_scaleControl.Lerp();
		boneC_scaleControl.Lerp();
		boneA_posControl.Lerp();
		boneB_posControl.Lerp();
		boneC_posControl.Lerp();
		
		boneA.localScale = boneA_scaleControl.current;
		boneB.localScale = boneB_scaleControl.current;
		boneC.localScale = boneC_scaleControl.current;
		boneA.localPosition = boneA_posControl.current;
		boneB.localPosition = boneB_posControl.current;
		boneC.localPosition = boneC_posControl.current;
		
		cursor.currentGame = currentGame;
		cursor.currentRow = currentRow;
		cursor.show = show;
		
		
		
		// Both branches use white; only the alpha, 1 or 0, differs.
		if(show) menuTargetColor = Color.white;
		else{
			menuTargetColor = Color.white;
			menuTargetColor.a = 0;
		}
		 
		// The fade closes a fixed fraction of the remaining gap each frame. With speed 10 and a
		// 0.016 s frame, about 16% of the gap is closed.
		menuCurrentColor = Color.Lerp(menuCurrentColor, menuTargetColor, Time.deltaTime * menuColorBlendSpeed);
		
		menuRenderer.material.SetColor(propName, menuCurrentColor);
		textARenderer.material.SetColor(propName, menuCurrentColor);
		textBRenderer.material.SetColor(propName, menuCurrentColor);
		textCRenderer.material.SetColor(propName, menuCurrentColor);
		
		// Once the faded alpha drops below 0.1, all four renderers are switched off.
		if(menuCurrentColor.a < (0.1f)){
			textARenderer.enabled = false;
			textBRenderer.enabled = false;
			textCRenderer.enabled = false;
			menuRenderer.enabled = false;
		}
		else{
			textARenderer.enabled = true;
			textBRenderer.enabled = true;
			textCRenderer.enabled = true;
			menuRenderer.enabled = true;
		}
	}
	
	public virtual bool  IsVisible (){
		// This reads the target alpha rather than the faded one, so it turns true as soon as show
		// is set, before the fade-in finishes.
		return menuTargetColor.a > 0.05f;
	}
	public GameSelect() {}
}
