using UnityEngine;

[System.Serializable]
public class SizeShowHide : MonoBehaviour 
{
	//Declares
	public ToggleBoolean show;
	public Vector3Spring size;
	
	public Vector3 defaultSize;

	public Renderer[] rends;

	[Space(40)]
	public Renderer rendTrigger;

	[Space(20)]
	public bool requireSavedValue; //Need value passed
	public string valueString; //An string to hold
	public int requiredValue; //A must value to make this work
	
	public bool addLevelString; //Like Level1/valuename etc., we can add level on the middle
	
	public int currentValue; //An int to hold
	
	public bool hasValue; //If the object has saved value on the phone
	
	public bool resetValue; //If we need to reset the current value
	public bool saveCurrentValue; //If we need to save current
	public bool loadCurrentValue; //if we need to load current value
	
	public int resetDefaultValue; //What is going to be our reseted value
	
	[Space(40)]
	public bool debug;

	//Functions
	public virtual string GetValueString () //Used to have only one function on saving and rest
	{	
		string finalValueString = string.Empty;
		
		if(addLevelString) //Retrieve the latest level played 
		{ 
			HoldGlobalValues holdScript = FindObjectOfType(typeof(HoldGlobalValues)) as HoldGlobalValues;
			
			if(holdScript != null) finalValueString = "Game "+holdScript.currentGame+" - ";
		}
		
		finalValueString += valueString;
		
		return finalValueString;
	}

	public virtual void Start () 
	{
		//Get child renderers
		rends = GetComponentsInChildren<Renderer>();
		
		//Make sure that size isnt without value, we should set it manually...
		if(size.springForce == 0 && size.damp == 0)
		{
			size.springForce = 6;
			size.damp = 17;
		}
		
		//Set default size
		defaultSize = transform.localScale;
		
		if(requireSavedValue)
		{
			string finalValueString = GetValueString();
			
			//If player has saved value then enabled
			currentValue = PlayerPrefs.GetInt(finalValueString);
			
			hasValue = currentValue == requiredValue; 
		}
	}

	public virtual void Update ()
	{
		// The reset, save and load flags work like one-shot buttons and clear themselves.
		if(resetValue) //reset is pressed
		{
			resetValue = false;
			
			string finalValueString = GetValueString();
			
			PlayerPrefs.SetInt(finalValueString, resetDefaultValue);
			
			Debug.Log("Saved value: "+ finalValueString + "- Value is : " + resetDefaultValue);
			
			hasValue = resetDefaultValue == requiredValue; 
		}
		
		if(saveCurrentValue) //Save is pressed
		{
			saveCurrentValue = false;
			
			string finalValueString = GetValueString();
			
			PlayerPrefs.SetInt(finalValueString, currentValue);
			
			Debug.Log("Saved value: "+ finalValueString + "- Value is : " + currentValue);
			
			hasValue = currentValue == requiredValue; 
		}
		
		if(loadCurrentValue) //Load is pressed
		{
			loadCurrentValue = false;
			
			string finalValueString = GetValueString();
			
			currentValue = PlayerPrefs.GetInt(finalValueString);
			
			if(debug) Debug.Log("Load value: "+ finalValueString + " - Value is: " + currentValue);
			
			hasValue = currentValue == requiredValue; 
		}

		// Showing follows the trigger renderer's alpha whenever a trigger renderer is set.
		if(rendTrigger != null) show.current = rendTrigger.material.color.a > 0.9f;

		//Force unshow if we need a value and the player doesnt have it
		if(requireSavedValue && !hasValue) show.current = false;
		
		show.Update();
		
		if(show.toggledTrue) size.target = defaultSize;
		
		if(show.toggledFalse) size.target = Vector3.zero;
		
		size.Spring();
		
		transform.localScale = size.current;

		// Renderers turn off below a scale magnitude of 0.15, so a shrunken object stops drawing.
		if(transform.localScale.magnitude >= 0.15f)
			foreach(Renderer rend in rends) rend.enabled = true;
		else
			foreach(Renderer rend in rends) rend.enabled = false;
	}
}
