using UnityEngine;

[System.Serializable]
public class ZerkyBoundsDetect{

	public Transform zerky;
	public AudioSource rayLoopingSound;
	public ToggleBoolean inside;
	public ZerkyRayControl assignedRay;

	/// <summary>
	/// Runs once per frame for one character; bounds must already be centred on the device, since
	/// Contains is tested on the world position.
	/// </summary>
	public virtual void Update(Bounds bounds, ZerkyRayControl[] rays, float maxRaySoundVol){
		int i = 0;
		if (zerky != null){
			if (bounds.Contains(zerky.position)) inside.current = true;
			else inside.current = false;
			inside.Update();

			// On entry, takes the first ray whose end is null; if every ray is taken, this
			// character gets no ray and assignedRay stays null.
			if (inside.toggledTrue){
				for (i = 0; i< rays.Length; i ++){
					if (rays[i].rayMesh.end == null){
						assignedRay = rays[i];
						Transform[] trans = zerky.GetComponentsInChildren<Transform>();
						
						// No break here, so the last child whose name contains "head" wins; the
						// root is used only when none matches.
						for (int ii = 0; ii < trans.Length; ii ++){
							if (trans[ii].name.ToLower().Contains("head")) assignedRay.rayMesh.end = trans[ii];
						}
						if (assignedRay.rayMesh.end == null) assignedRay.rayMesh.end = zerky;

						assignedRay.fadeControl.target = 1;
						break;
					}
				}
			}
			// Clearing end hands the ray back to the pool so the next character to enter can claim
			// it.
			if (inside.toggledFalse && assignedRay != null){
				assignedRay.rayMesh.end = null;
				assignedRay.fadeControl.target = 0;
				assignedRay = null;
			}

			
			if (rayLoopingSound != null){
				if (inside.current && assignedRay != null){
					// Volume follows this character's own ray; a character inside without a ray
					// fades its sound out like one outside.
					rayLoopingSound.volume = Mathf.Lerp(rayLoopingSound.volume, (1 - assignedRay.fadeOppositeControl.current) * maxRaySoundVol, Time.deltaTime * 5);
				}else{
					rayLoopingSound.volume = Mathf.Lerp(rayLoopingSound.volume, 0, Time.deltaTime * 5);
					
				}
				
			}
			
			
			
		}
		
	}
	
	
	
}

[System.Serializable]
public class ZerkyRayControl{
	public ElectricRayMesh rayMesh;
	public FloatLerp fadeControl;
	public FloatLerp fadeOppositeControl;
	
	/// <summary>
	/// Call once per frame; the mesh only picks up the lerped fade values here.
	/// </summary>
	public virtual void Update(){
		fadeControl.Lerp();
		fadeOppositeControl.Lerp();
		rayMesh.fade = fadeControl.current;
		rayMesh.fadeOpposite = fadeOppositeControl.current;
	}
	
}



[System.Serializable]
public class ZerkyRays : MonoBehaviour 
{
	public Bounds zerkyEnterArea;
	// --main Thing--
	public ZerkyBoundsDetect[] zerkies;
	public float rayFadeSpeed = 5f;
	public ZerkyRayControl[] rays;
	public bool oppositeFade;
	public int zerkiesInRange;

	public GameObject[] numbers;
	public Renderer[] numberRends;
	public Vector3 numberOffset;

	public Timer getTimer;
	
	public float maxRaySoundVol = 0.8f;

	public bool debug;

	/// <summary>
	/// The timer default has to be set before the first Update, or a zero period would leave it
	/// meaning nothing.
	/// </summary>
	public virtual void Start()
	{
		// if the get timer setting is 0 default it to 5 seconds
		if (getTimer.every == 0) getTimer.every = 5;
		
		//Get the cats
		GetCats();
		
		//set values of rays
		for (int i = 0; i < rays.Length; i++){
			
			// set the fade to 0(normal state)
			rays[i].fadeControl.target = 0;
			
			//setup the fade speed
			rays[i].fadeControl.speed = rayFadeSpeed;
			
			//also setup the opposite fade speed so its the same
			rays[i].fadeOppositeControl.speed = rayFadeSpeed;
		}

		// numbers and numberRends are index-matched, so every number object needs a Renderer.
		numberRends = new Renderer[numbers.Length];
		for (int i = 0; i < numbers.Length; i ++){
			numberRends[i] = numbers[i].GetComponent<Renderer>();
		}
	}

	// -- get the cats --
	public virtual void GetCats()
	{
		//find all the cats
		GameObject[] go = GameObject.FindGameObjectsWithTag("Cat");
		
		// setup the bounds detector size
		zerkies = new ZerkyBoundsDetect[go.Length];
		
		// for new new item for the bound detector
		for (int i = 0; i < go.Length; i ++){
			
			//instantiate cat controller
			zerkies[i] = new ZerkyBoundsDetect();
			
			//set the cat Transform aka "character root"
			zerkies[i].zerky = go[i].transform;
			
			//instantiate toggleboolean
			zerkies[i].inside = new ToggleBoolean();
			
			//try to find the right audio source
			AudioSource[] auds = zerkies[i].zerky.gameObject.GetComponentsInChildren<AudioSource>() as AudioSource[];
			for (int ii = 0; ii < auds.Length; ii ++){
				if (auds[ii].name.Contains("Ray")){
					zerkies[i].rayLoopingSound = auds[ii];
					break;
				}
			}
		}
		
		// for all rays, set their target locations to null
		for (int i = 0; i < rays.Length; i ++){
			// Rebuilding the detectors drops every claim, so all rays are released here and fade
			// out until characters claim them again.
			rays[i].rayMesh.end = null;
			rays[i].fadeControl.target = 0;
		}
	}

	//Update,...
	public virtual void Update()
	{
		
		//Update the get timer
		getTimer.Update();
		
		// Rescans tagged characters every getTimer.every seconds, which resets all ray claims each
		// time.
		if (getTimer.current) GetCats();
		
		// Keeps the enter area centred on this object as it moves.
		zerkyEnterArea.center = transform.position;
		
		
		
		
		zerkiesInRange = 0;
		// for new new item for the bound detector
		int i = 0;
		for (i = 0; i < zerkies.Length; i ++){
			zerkies[i].Update(zerkyEnterArea, rays, maxRaySoundVol);

			if (zerkies[i].inside.current) zerkiesInRange ++;
		}

		int ii = 0;
		// The n-th number is placed over the n-th character inside, counting in array order; needs
		// at least zerkiesInRange entries in numbers.
		for (int i2 = 0; i2 < zerkiesInRange; i2 ++){
			numberRends[i2].enabled = true;
			ii = 0;
			for (i = 0; i < zerkies.Length; i ++){
				if (zerkies[i] != null){
					if (zerkies[i].inside.current){
						if (ii == i2 && zerkies[i].zerky != null){
							numbers[i2].transform.position = zerkies[i].zerky.position + numberOffset;
							break;
						}
						ii++;
					}
				}
				
			}
		}
		// Numbers beyond the count inside are hidden, not moved.
		for (int i2 = zerkiesInRange; i2 < numbers.Length; i2 ++){
			numberRends[i2].enabled = false;
		}
		ArrangeNumbers();


		//for all rays
		for (int ii2 = 0; ii2 < rays.Length; ii2 ++){
			//update the ray control
			rays[ii2].Update();
			
			//if this ray is supoosed to fade to the opposite fade
			if (oppositeFade) rays[ii2].fadeOppositeControl.target = 1;
		}
	}

	/// <summary>
	/// Sorts the visible numbers by descending x so the labels read in one fixed order; one bubble
	/// pass, then it recurses until no neighbour pair is out of order.
	/// </summary>
	public virtual void ArrangeNumbers()
	{
		
		for (int i = 0; i < zerkiesInRange - 1; i++){
			if (numbers[i].transform.position.x < numbers[i + 1].transform.position.x){
				Vector3 vec3 = numbers[i].transform.position;
				numbers[i].transform.position = numbers[i + 1].transform.position;
				numbers[i + 1].transform.position = vec3;
			}
		}
		int i2 = 0;
		bool check = true;
		// Any pair with a smaller x before a larger one forces another pass.
		for (i2 = 0; i2 < zerkiesInRange - 1; i2++){
			if (numbers[i2].transform.position.x < numbers[i2 + 1].transform.position.x){
				check = false;
				break;
			}
		}

		if (!check) ArrangeNumbers();
	}

	public virtual void OnDrawGizmosSelected()
	{
		
		
	}

}
