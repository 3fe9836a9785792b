/*
 * Moves a selection cursor between three game columns and two rows, and gives feedback as it
 * arrives. Each frame it measures how close it sits to the three game bones and the two row
 * heights, and turns those distances into ToggleBoolean flags. The edges of those flags switch
 * offset frames and play the cursor sound. The public currentGame, currentRow and show fields
 * choose the target slot. Position, scale, sound pitch, pan and color all ease toward their
 * targets, and the renderer is switched off once the color has faded out.
 */
using UnityEngine;

[System.Serializable]
public class GameSelect_Cursor : MonoBehaviour
{
	#region Variables
	
	//Select Bone
	public int currentGame;
	public int currentRow;
	public bool show;
	public Vector3Lerp positionControl;
	public Vector3Lerp scaleControl;
	public float gameRowScale_Mul = 1;
	public float binRowScale_Mul = 1;
	public float gameA_x = 1.1f;
	public float gameB_x = 0;
	public float gameC_x = -1.03f;
	public Transform gameABone;
	public Transform gameBBone;
	public Transform gameCBone;
	public float gameA_CurrentDist;
	public float gameB_CurrentDist;
	public float gameC_CurrentDist;
	public float gameRow_CurrentDist;
	public float trashBinRow_CurrentDist;
	public float onMaxDistance = 0.015f;
	public ToggleBoolean onGameA;
	public ToggleBoolean onGameB;
	public ToggleBoolean onGameC;
	public ToggleBoolean onGameRow;
	public ToggleBoolean onTrashBinRow;
	public float gameRow_Y = 0.557f;
	public float trashBinRow_Y = 0.108f;
	
	//Color Lerp
	public string propName = "_Color";
	public Color gameRowColor;
	public Color trashBinRowColor;
	public Color currentColor;
	public Color targetColor;
	public float colorBlendSpeed = 15;
	
	//Offset
	public OffsetFrames offsetFrames;
	
	//Cursor Sound
	public AudioSource cursorSound;
	public FloatMoveTowards cursorSoundPitch;
	public float lowPitch = 0.7f;
	public float highPitch = 1;
	public FloatMoveTowards cursorSoundPan;
	public float maxPan = 0.7f;
	
	#endregion
	
	// Use this for initialization
	public virtual void  Start () {
	
		//Position Control Init
		positionControl.current = transform.localPosition;
		positionControl.target = transform.localPosition;
		
		//Scale Control Init
		scaleControl.current = Vector3.one;
		scaleControl.target = Vector3.one;
		
		//Offset
		offsetFrames = GetComponent(typeof(OffsetFrames)) as OffsetFrames;
	}
	
	// Update is called once per frame
	public virtual void  Update () {
	
		//Distances
		gameA_CurrentDist = Mathf.Abs(transform.position.x - gameABone.position.x);
		gameB_CurrentDist = Mathf.Abs(transform.position.x - gameBBone.position.x);
		gameC_CurrentDist = Mathf.Abs(transform.position.x - gameCBone.position.x);
		gameRow_CurrentDist = Mathf.Abs(transform.localPosition.z - gameRow_Y);
		trashBinRow_CurrentDist = Mathf.Abs(transform.localPosition.z - trashBinRow_Y);
		
		//Booleans
		onGameA.current = (gameA_CurrentDist < onMaxDistance);
		onGameB.current = (gameB_CurrentDist < onMaxDistance);
		onGameC.current = (gameC_CurrentDist < onMaxDistance);
		onGameRow.current = (gameRow_CurrentDist < onMaxDistance);
		onTrashBinRow.current = (trashBinRow_CurrentDist < onMaxDistance);
		
		//Toggle Booleans
		onGameA.Update();
		onGameB.Update();
		onGameC.Update();
		onGameRow.Update();
		onTrashBinRow.Update();
		
		//Cursor Sound
		cursorSoundPitch.MoveTowards();
		cursorSound.pitch = cursorSoundPitch.current;
		cursorSoundPan.MoveTowards();
		cursorSound.panStereo = cursorSoundPan.current;
		
		//Offset
		if(!onTrashBinRow.current){

			if(onGameA.toggledTrue || onGameB.toggledTrue || onGameC.toggledTrue)
				offsetFrames.SetFrame("Cursor");
			
			if(onGameA.toggledFalse || onGameB.toggledFalse || onGameC.toggledFalse)
				cursorSound.Play();
		}
		
		if(onGameRow.toggledTrue)
			offsetFrames.SetFrame("Cursor");
		
		// This runs every frame the cursor is on the trash row, so the TrashBin frame and bin
		// scale are reapplied continuously, not only on arrival.
		if(onTrashBinRow.current){
			offsetFrames.SetFrame("TrashBin");
			scaleControl.target = Vector3.one * binRowScale_Mul;
		}
			
		// Leaving a row plays the sound and sets the pitch it eases toward: low after leaving the
		// game row, high after leaving the trash row.
		if(onGameRow.toggledFalse){
			cursorSound.Play();
			cursorSoundPitch.target = lowPitch;
		}
			
		if(onTrashBinRow.toggledFalse){
			cursorSound.Play();
			cursorSoundPitch.target = highPitch;
		}
		
		//Scale Target
		if(onGameRow.current){
			if(onGameA.current)
				scaleControl.target = gameABone.localScale * gameRowScale_Mul;
			if(onGameB.current)
				scaleControl.target = gameBBone.localScale * gameRowScale_Mul;
			if(onGameC.current)
				scaleControl.target = gameCBone.localScale * gameRowScale_Mul;
		}
		
		//Scale Lerp
		scaleControl.Lerp();
		transform.localScale = scaleControl.current;
		
		//Position Target
		if(currentGame == 0){
			positionControl.target.x = gameA_x;
			cursorSoundPan.target = (0 - maxPan);
		}
		
		if(currentGame == 1){
			positionControl.target.x = gameB_x;
			cursorSoundPan.target = 0;
		}
			
		if(currentGame == 2){
			positionControl.target.x = gameC_x;
			cursorSoundPan.target = maxPan;
		}
			
		//RowPosition/ColorTarget
		if(show){
			if(currentRow == 0){
				positionControl.target.z = gameRow_Y;
				targetColor = gameRowColor;
			}
				
			if(currentRow == 1){
				positionControl.target.z = trashBinRow_Y;
				targetColor = trashBinRowColor;
			}
		}
		else {
			targetColor.a = 0;
		}
		
		//PositionLerp
		positionControl.Lerp();

		//ColorLerp
		currentColor = Color.Lerp(currentColor, targetColor, (Time.deltaTime * colorBlendSpeed));
		GetComponent<Renderer>().material.SetColor("_Color", currentColor);
		
		//Global Position
		transform.localPosition = positionControl.current;
		
		//ShowOff
		if(currentColor.a < 0.1f)
			GetComponent<Renderer>().enabled = false;
		else
			GetComponent<Renderer>().enabled = true;
	}
}
