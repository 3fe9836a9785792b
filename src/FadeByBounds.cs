/*
 * Fades groups of renderers in and out depending on whether a tagged player is inside a group's
 * bounds, and lets scene objects add their renderers to those groups. Each frame FadeByBounds
 * moves a group's currentAlpha towards a target of 0 when the player is inside any of the group's
 * bounds or areaMesh, and 1 otherwise. It then writes that alpha into each element's material
 * color and enables or disables the renderers. FadeByBoundsRegister appends an element to a named
 * group at Start, optionally gathering renderers from FadeByBoundsRegister_Tag objects whose name
 * pattern matches. HideRenderersGUI and ImplodeEffect are separate per-frame effects, and the
 * remaining classes are serializable settings containers.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class FadeByBounds : MonoBehaviour
{
	/// <summary>
	/// Found by playerTag in GetPlayer. Update retries the lookup every frame while this is null,
	/// and skips every position test while it stays null.
	/// </summary>
	public Transform player;
	public string playerTag = "Player";
	public InDoorFog[] inDoorFogs;
	public float fadeSpeed = 0.4f;
	public bool debug;
	public bool needsCleanUp;
	/// <summary>
	/// Periodic tick. While its current flag is set, Update forces a full material rewrite for
	/// every group the player is in. A period of 0 is replaced by arbitraryTimerVal in Start.
	/// </summary>
	public Timer checkMatAlpha;
	
	[System.NonSerialized]
	public static float arbitraryTimerVal = 4;
	
	
	
	
	/// <summary>
	/// Leaves player unchanged when no object has the tag, so an earlier reference survives a
	/// failed lookup.
	/// </summary>
	public virtual void GetPlayer()
	{
		GameObject _player = GameObject.FindGameObjectWithTag(playerTag);
		if (_player != null)
		{
			player = _player.transform;
		}
	}
	
	
	/// <summary>
	/// Runs once over the elements present at this moment. Elements appended later by
	/// FadeByBoundsRegister keep their original material references, because material cloning
	/// happens only here.
	/// </summary>
	public virtual void Start()
	{
		if (checkMatAlpha.every == 0)
		{
			checkMatAlpha.every = arbitraryTimerVal;
		}
		
		GetPlayer();
		
		
		for (int groupI = 0; groupI < inDoorFogs.Length; groupI++)
		{
			if (!inDoorFogs[groupI].useActiveArea)
			{
				Debug.Log(inDoorFogs[groupI].groupName + " has use active area disabled and will update all the time");
			}
			
			for (int fadeElementI = 0; fadeElementI < inDoorFogs[groupI].elements.Length; fadeElementI++)
			{
				if (inDoorFogs[groupI].disableThisGroup)
				{
					continue;		// also will happen in fade script itself but dont want niggling recreate of mats
				}
				
				
				// Both materials are replaced by clones, so later SetColor calls and material
				// swaps change these copies rather than the shared assets.
				if (inDoorFogs[groupI].elements[fadeElementI].alphaMaterial)
				{
					inDoorFogs[groupI].elements[fadeElementI].opaqueMaterial = Instantiate(inDoorFogs[groupI].elements[fadeElementI].opaqueMaterial);
					inDoorFogs[groupI].elements[fadeElementI].alphaMaterial = Instantiate(inDoorFogs[groupI].elements[fadeElementI].alphaMaterial);
				}
				
				
				if (inDoorFogs[groupI].getDefaultColor)
				{
					if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
					{
						inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.enabled = true;
					}
				}
				
				// Multiple renderers are switched on whatever getDefaultColor says. Null entries
				// are skipped.
				for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
				{
					if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
					{
						continue;
					}
					inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].enabled = true;
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Rebuilds each group's elements array without the entries flagged delete, keeping their
	/// order. For example, [A, B(delete), C] becomes [A, C]. Update calls it one frame after the
	/// flag is raised, before the group loop runs.
	/// </summary>
	public virtual void CleanFadeElements()
	{
		UnityScript.Lang.Array elem_arr = new UnityScript.Lang.Array();
		
		for (int groupI = 0; groupI < inDoorFogs.Length; groupI++)
		{
			// One list is reused across groups, so it must be emptied before each group is
			// collected.
			elem_arr.Clear();
			
			
			for (int eli = 0; eli < inDoorFogs[groupI].elements.Length; eli++)
			{
				// if eli ges delete tag true, dont push
				if (!inDoorFogs[groupI].elements[eli].delete)
				{
					elem_arr.Push(inDoorFogs[groupI].elements[eli]);
				}
			}
			
			
			
			// typeof UnityEngine Converter Call because why wouldnt you support arraylist back to an array??
			InDoorFogElement[] builtin 
			= (InDoorFogElement[])(elem_arr.ToBuiltin(typeof(InDoorFogElement)));
			
			inDoorFogs[groupI].elements = builtin;
		}
	}
	
	
	
	/// <summary>
	/// Per frame, it resolves the player, runs any pending cleanup, then for each enabled group:
	/// flags dead elements, works out whether the player is in the active area, re-seeds alpha when
	/// that changes, steps alpha, and rewrites materials only when something changed.
	/// </summary>
	public virtual void Update()
	{
		if (player == null)
		{
			GetPlayer();
		}
		
		
		checkMatAlpha.Update();
		if (needsCleanUp)
		{
			CleanFadeElements();
			needsCleanUp = false;
		}
		
		
		for (int groupI = 0; groupI < inDoorFogs.Length; groupI++)
		{
			if (inDoorFogs[groupI].disableThisGroup)
			{
				continue;
			}
			
			
			// check for deleting
			for (int fadeElementI = 0; fadeElementI < inDoorFogs[groupI].elements.Length; fadeElementI++)
			{
				// An element counts as dead when its fadeRenderer and every entry of
				// multipleRenderers are null, for example after those objects were destroyed. It
				// is only flagged here; removal waits for CleanFadeElements at the start of the
				// next Update.
				bool allNull = true;
				
				
				if (!RuntimeServices.EqualityOperator(inDoorFogs[groupI].elements[fadeElementI].multipleRenderers, null))
				{
					for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
					{
						if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] != null)
						{
							allNull = false;
							break;
						}
					}
				}
				
				if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
				{
					allNull = false;
				}
				
				if (allNull)
				{
					inDoorFogs[groupI].elements[fadeElementI].delete = true;
					needsCleanUp = true;
				}
			}
			
			
			//get player
			if (RuntimeServices.EqualityOperator(inDoorFogs[groupI].containsPlayer, null))
			{
				inDoorFogs[groupI].containsPlayer = new ToggleBoolean();
			}
			// Reset every frame so the tests below must prove containment again; with no player
			// the group reads as not containing it.
			inDoorFogs[groupI].containsPlayer.current = false;
			
			
			if (player != null && inDoorFogs[groupI].useActiveArea)
			{
				inDoorFogs[groupI].containsPlayer.current = inDoorFogs[groupI].activeArea.Contains(player.position);
				
				// also as return false while no instantiation made on frame;
				if (!RuntimeServices.EqualityOperator(inDoorFogs[groupI].activeAreaMultiple, null))
				{
					for (int i = 0; i < inDoorFogs[groupI].activeAreaMultiple.Length; i++)
					{
						if (inDoorFogs[groupI].activeAreaMultiple[i].Contains(player.position))
						{
							inDoorFogs[groupI].containsPlayer.current = true;
							break;
						}
					}
				}
			}
			
			
			inDoorFogs[groupI].containsPlayer.Update();
			// When containment changes, the group is marked for a rewrite and its currentAlpha is
			// re-read from a live material, so the fade resumes from what is actually shown.
			if (inDoorFogs[groupI].containsPlayer.justToggled)
			{
				inDoorFogs[groupI].forceUpdate = true;
				// The reference material is picked once per group: the first element's
				// fadeRenderer material, or else the first non-null multiple renderer whose
				// material has _Color.
				if (inDoorFogs[groupI].referenceAlphaMaterial == null && !RuntimeServices.EqualityOperator(inDoorFogs[groupI].elements, null) && inDoorFogs[groupI].elements.Length>0)
				{
					for (int i = 0; i < inDoorFogs[groupI].elements.Length; i++)
					{
						if (inDoorFogs[groupI].elements[i].fadeRenderer != null)
						{
							inDoorFogs[groupI].referenceAlphaMaterial = inDoorFogs[groupI].elements[i].fadeRenderer.material;
						}
						else if (!RuntimeServices.EqualityOperator(inDoorFogs[groupI].elements[i].multipleRenderers, null))
						{
							for (int i2 = 0; i2 < inDoorFogs[groupI].elements[i].multipleRenderers.Length; i2++)
							{
								if (inDoorFogs[groupI].elements[i].multipleRenderers[i2]==null)
								{
									continue;
								}
								if (inDoorFogs[groupI].elements[i].multipleRenderers[i2].material.HasProperty("_Color"))
								{
									inDoorFogs[groupI].referenceAlphaMaterial = inDoorFogs[groupI].elements[i].multipleRenderers[i2].material;
									break;
								}
							}
						}
						
						if (inDoorFogs[groupI].referenceAlphaMaterial != null)
						{
							if (inDoorFogs[groupI].elements.Length>0)
							{
								// The invert flag is always taken from elements[0], whichever
								// element supplied the material.
								inDoorFogs[groupI].referenceAM_invert = inDoorFogs[groupI].elements[0].invert;
							}
							
							break;
						}
					}
				}
				
				
				if (inDoorFogs[groupI].referenceAlphaMaterial != null)
				{
					if (inDoorFogs[groupI].referenceAlphaMaterial != null)
					{
						inDoorFogs[groupI].currentAlpha = inDoorFogs[groupI].referenceAlphaMaterial.color.a;
						
						if (inDoorFogs[groupI].referenceAM_invert)
						{
							// Flips the read alpha back into group space. For example, a material
							// alpha of 0.25 on an inverted element gives currentAlpha 0.75.
							inDoorFogs[groupI].currentAlpha = -inDoorFogs[groupI].currentAlpha + 1;
						}
					}
				}
			}
			
			// Set after the toggle update, so groups without an active area never re-seed alpha
			// through it, yet always pass the check below.
			if (!inDoorFogs[groupI].useActiveArea)
			{
				inDoorFogs[groupI].containsPlayer.current = true;
			}
			
			// Steps at most deltaTime*fadeSpeed per frame. With fadeSpeed 0.4 at 50 frames per
			// second the step is 0.008, so a full 0 to 1 fade takes 2.5 seconds. This runs even
			// for groups skipped just below.
			inDoorFogs[groupI].currentAlpha = Mathf.MoveTowards(inDoorFogs[groupI].currentAlpha, inDoorFogs[groupI].targetAlpha, Time.deltaTime*fadeSpeed);
			
			
			// Groups whose active area lacks the player keep stepping alpha but get no new target
			// and no material writes, so their renderers stay as last written.
			if (!inDoorFogs[groupI].containsPlayer.current)
			{
				continue;		// continue and dont do rest if not in active area
			}
			
			
			
			// 1 means shown, 0 means hidden. The player being inside the areaMesh or any bounds
			// entry hides non-inverted elements.
			float _targ = 1;
			
			
			// check if actually containing player this frame
			inDoorFogs[groupI].hasPlayer = false;
			if (player != null)
			{
				if (inDoorFogs[groupI].areaMesh != null)
				{
					if (inDoorFogs[groupI].areaMesh.TestPoint(player.position))
					{
						inDoorFogs[groupI].hasPlayer = true;
					}
				}
				
				for (int i = 0; i < inDoorFogs[groupI].bounds.Length; i++)
				{
					if (inDoorFogs[groupI].bounds[i].Contains(player.position))
					{
						inDoorFogs[groupI].hasPlayer = true;
						break;
					}
				}
			}
			
			
			if (inDoorFogs[groupI].hasPlayer)
			{
				_targ = 0;
			}
			
			inDoorFogs[groupI].targetAlpha = _targ;
			
			
			
			
			// check for alpha manual settings
			if (checkMatAlpha.current)
			{
				inDoorFogs[groupI].forceUpdate = true;		// always update this instead of a change
				
				float tempVal = 0;
				for (int fadeElementI = 0; fadeElementI < inDoorFogs[groupI].elements.Length; fadeElementI++)
				{
					if (inDoorFogs[groupI].elements[fadeElementI].instant)
					{
						continue;
					}
					string _prop = inDoorFogs[groupI].elements[fadeElementI].propertyName;
					
					if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
					{
						if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material.HasProperty(inDoorFogs[groupI].elements[fadeElementI].propertyName))
						{
							tempVal = inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material.GetColor(_prop).a;
							
							if (tempVal != inDoorFogs[groupI].currentAlpha)
							{
								inDoorFogs[groupI].forceUpdate = true;
							}
						}
					}
					
					if (!RuntimeServices.EqualityOperator(inDoorFogs[groupI].elements[fadeElementI].multipleRenderers, null))
					{
						
						for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
						{
							if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
							{
								continue;
							}
							
							if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material.HasProperty(inDoorFogs[groupI].elements[fadeElementI].propertyName))
							{
								tempVal = inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material.GetColor(_prop).a;
								
								if (tempVal != inDoorFogs[groupI].currentAlpha)
								{
									inDoorFogs[groupI].forceUpdate = true;
								}
							}
						}
					}
				}
			}
			
			
			
			
			
			
			
			// only update each material when needed
			if (inDoorFogs[groupI].currentAlpha != inDoorFogs[groupI].previousAlpha || !inDoorFogs[groupI].firstFrame || inDoorFogs[groupI].forceUpdate)
			{
				inDoorFogs[groupI].forceUpdate = false;
				inDoorFogs[groupI].previousAlpha = inDoorFogs[groupI].currentAlpha;
				inDoorFogs[groupI].firstFrame = true;
				
				for (int fadeElementI = 0; fadeElementI < inDoorFogs[groupI].elements.Length; fadeElementI++)
				{
					float _alpha = 0;
					
					// onlyHide elements always get alpha 0, which the check at the end turns into
					// disabled renderers.
					if (inDoorFogs[groupI].elements[fadeElementI].onlyHide)
					{
						_alpha = 0;
					}
					else
					{
						if (inDoorFogs[groupI].elements[fadeElementI].instant)
						{
							// Instant elements jump straight to this frame's target instead of
							// following the fade.
							_alpha = _targ;
						}
						else
						{
							_alpha = inDoorFogs[groupI].currentAlpha;
						}
						
						
						
						// do we want to inver if this has not got an alpha material? (likely nojt)
						if (inDoorFogs[groupI].elements[fadeElementI].invert)
						{
							_alpha = 1-_alpha;
						}
					}
					
					
					
					// Elements with alternateMaterials use the opaque material only at exactly
					// alpha 1 and the alpha material at any other value. When a fadeRenderer is
					// set, the multiple renderers are not swapped.
					if (inDoorFogs[groupI].elements[fadeElementI].alternateMaterials)
					{
						if (_alpha == 1)
						{
							if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
							{
								if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material != inDoorFogs[groupI].elements[fadeElementI].opaqueMaterial)
								{
									inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material = inDoorFogs[groupI].elements[fadeElementI].opaqueMaterial;
								}
							}
							else
							{
								for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
								{
									if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
									{
										continue;
									}
									
									if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material != inDoorFogs[groupI].elements[fadeElementI].opaqueMaterial)
									{
										inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material = inDoorFogs[groupI].elements[fadeElementI].opaqueMaterial;
									}
								}
							}
						}
						else
						{
							if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
							{
								if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material != inDoorFogs[groupI].elements[fadeElementI].alphaMaterial)
								{
									inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material = inDoorFogs[groupI].elements[fadeElementI].alphaMaterial;
								}
							}
							else
							{
								for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
								{
									if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
									{
										continue;
									}
									
									if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material != inDoorFogs[groupI].elements[fadeElementI].alphaMaterial)
									{
										inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material = inDoorFogs[groupI].elements[fadeElementI].alphaMaterial;
									}
								}
							}
						}
					}
					
					
					
					
					Color _color = new Color();
					Color _def = new Color();
					// Instant elements skip the color write and are handled only by the enable or
					// disable step below.
					if (!inDoorFogs[groupI].elements[fadeElementI].instant)
					{
						if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
						{
							_def = inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material.GetColor(inDoorFogs[groupI].elements[fadeElementI].propertyName);	// cache original color
							// Multiplying by (1,1,1,0) keeps RGB and clears alpha, then the add
							// puts in the new alpha. For example, (0.2,0.4,0.6,0.9) with _alpha
							// 0.3 becomes (0.2,0.4,0.6,0.3).
							_color = (_def * new Color(1,1,1,0)) + new Color(0,0,0,_alpha);
							
							inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.material.SetColor(inDoorFogs[groupI].elements[fadeElementI].propertyName,_color);
						}
						
						
						for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
						{
							if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
							{
								continue;
							}
							
							if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material.HasProperty(inDoorFogs[groupI].elements[fadeElementI].propertyName))
							{
								_def = inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material.GetColor(inDoorFogs[groupI].elements[fadeElementI].propertyName);	// cache original color
								_color = (_def * new Color(1,1,1,0)) + new Color(0,0,0,_alpha);
								
								inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].material.SetColor(inDoorFogs[groupI].elements[fadeElementI].propertyName,_color);
							}
							else
							{
								// Renderers whose material lacks the property cannot fade, so they
								// are switched by the target alone: off below 0.5, on otherwise.
								if (_targ < 0.5f)
								{
									inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].enabled = false;
								}
								else
								{
									inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].enabled = true;
								}
							}
						}
					}
					
					
					
					// Near-invisible elements are disabled rather than drawn at tiny alpha. A
					// fade-out turns them off once alpha drops under 0.05.
					if (_alpha < 0.05f)
					{
						if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
						{
							inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.enabled = false;
						}
						
						for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
						{
							if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
							{
								continue;
							}
							inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].enabled = false;
						}
					}
					else
					{
						if (inDoorFogs[groupI].elements[fadeElementI].fadeRenderer != null)
						{
							inDoorFogs[groupI].elements[fadeElementI].fadeRenderer.enabled = true;
						}
						
						for (int i = 0; i < inDoorFogs[groupI].elements[fadeElementI].multipleRenderers.Length; i++)
						{
							if (inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i] == null)
							{
								continue;
							}
							inDoorFogs[groupI].elements[fadeElementI].multipleRenderers[i].enabled = true;
						}
					}
				}
			}
		}
	}
	
	public virtual void OnDrawGizmosSelected()
	{
	}
} //class FadeByBounds


	/// <summary>
	/// Registers one element into a FadeByBounds group at Start, then does nothing further.
	/// </summary>
	[Serializable]
	public class FadeByBoundsRegister : MonoBehaviour
	{
		public string groupName;
		public bool groupNameIsParent;
		public InDoorFogElement element;
		/// <summary>
		/// Tag of the object carrying the FadeByBounds component. Registration silently does
		/// nothing if it is missing or has no inDoorFogs.
		/// </summary>
		public string FadeByBoundsTag = "Fade By Bounds";
		public string exterior = "Ext";
		public string interior = "Int";
		public string instant = "Inst";
		/// <summary>
		/// Includes a leading space, matching the space that the hide comparison below puts before
		/// elementName.
		/// </summary>
		public string hide = " Hide";
		
		
		/// <summary>
		/// Finds the first group whose groupName equals this one, copies its other elements into a
		/// list, then appends this element and replaces the group's array. If any existing element
		/// already has the same elementName, the group is left untouched.
		/// </summary>
		public virtual void Start()
		{
			FadeByBounds _fbb = null;
			
			GameObject _fbbObj = GameObject.FindGameObjectWithTag(FadeByBoundsTag);
			if (_fbbObj != null) { _fbb = _fbbObj.GetComponent<FadeByBounds>(); }
			
			if (_fbb!=null)
			{	if (!(RuntimeServices.EqualityOperator(_fbb.inDoorFogs,null)))
				{
					InDoorFog inDoorFog = null;	// the one we're registring to
					// With groupNameIsParent, the parent's name overwrites groupName before the
					// search, so a prefab placed under a differently named parent joins that
					// group.
					if (groupNameIsParent && transform.parent!=null) {	// setup for prefabs etc
						groupName = transform.parent.name;
					}
					for (int i = 0; i < _fbb.inDoorFogs.Length; i++)
					{
						if (_fbb.inDoorFogs[i].groupName == groupName)
						{
							inDoorFog = _fbb.inDoorFogs[i];
							break;
						}
					}
					
					
					if (!(RuntimeServices.EqualityOperator(inDoorFog,null)))	// found a fog group by that name
					{
						bool alreadyAdded = false;
						UnityScript.Lang.Array temp_arr = new UnityScript.Lang.Array();
						temp_arr.Clear();
					
					
						if (!(RuntimeServices.EqualityOperator(inDoorFog.elements,null)))	// already has something set up, lets add to it instead
						{
							for (int i = 0; i < inDoorFog.elements.Length; i++)
							{
								if (inDoorFog.elements[i].elementName == element.elementName)
								{
								alreadyAdded = true;
								}
								else
								{
									temp_arr.Push(inDoorFog.elements[i]);
								}
							}
						}
						
						
						if (!alreadyAdded)	// hasnt already been added, add it
						{
							element.createdBy = transform.name;
							element.createdByT = transform;
							if (element.useTransformName)
							{
								element.elementName = transform.name;
							}
							if (element.useTransformChildren)
							{
								element.multipleRenderers = transform.GetComponentsInChildren<Renderer>();
							}
							
							if (element.useFadeTag)
							{
								// add multiple renderers from tag object
								UnityScript.Lang.Array newRenderers = new UnityScript.Lang.Array();
								// Searches every FadeByBoundsRegister_Tag in the scene. A tag
								// matches when it is in the same group and its suffix fits
								// elementName.
								FadeByBoundsRegister_Tag[] all = FindObjectsOfType<FadeByBoundsRegister_Tag>();
								for (int i = 0; i < all.Length; i++)
								{
									if (all[i].groupName == groupName)	// is same group...
									{
										bool matching = false;
										if (all[i].hide)
										{
											// Hide tags match "Hide"+suffix. With suffix " A", "
											// "+elementName must equal " Hide A", so elementName
											// is "Hide A".
											if ((" "+element.elementName) == (hide+all[i].suffix))
											{
												matching = true;
											}
										}
										else
										{
											string instantStr = string.Empty;
											if (all[i].inst)
											{
												instantStr = instant;
											}
										
											// Other tags build prefix, optional instant text, then
											// suffix. With suffix " A" an inv tag with inst
											// matches "IntInst A", and a plain tag matches "Ext
											// A".
											if (all[i].inv)
											{
												if (element.elementName == (interior+instantStr+all[i].suffix))
												{
													matching = true;
												}
											}
											else
											{
												if (element.elementName == (exterior+instantStr+all[i].suffix))
												{
													matching = true;
												}
											}
										}
										
										
										
										if (matching)
										{
											// get rend
											Renderer rend = all[i].GetComponent<Renderer>();
											if (rend != null)
											{
												newRenderers.Push(rend);
											}
											
											if (all[i].alsoChildren)
											{
												Renderer[] newRends = all[i].GetComponentsInChildren<Renderer>();
												for (int i2 = 0; i2 < newRends.Length; i2++)
												{
													newRenderers.Push(newRends[i2]);
												}
											}
											
											FBB_CopyTag _fbbCopyTag = all[i].GetComponent<FBB_CopyTag>();
											// Renderers listed on an FBB_CopyTag of the matching
											// object, and all renderers under its rendParents, are
											// added as well.
											if (_fbbCopyTag != null)	// must be staring tag custom??
											{
												for (int ii = 0; ii < _fbbCopyTag.rends.Length; ii++)
												{
													newRenderers.Push(_fbbCopyTag.rends[ii]);
												}
												
												for (int ii = 0; ii < _fbbCopyTag.rendParents.Length; ii++)
												{
													Renderer[] newRends = _fbbCopyTag.rendParents[ii].GetComponentsInChildren<Renderer>();
													for (int i2 = 0; i2 < newRends.Length; i2++)
													{
														newRenderers.Push(newRends[i2]);
													}
												}
											}
										}
									}
								}
								
								// Replaces multipleRenderers entirely, including any list gathered
								// from useTransformChildren above.
								element.multipleRenderers = newRenderers.ToBuiltin(typeof(Renderer)) as Renderer[];
							}
							
							
							// An empty propertyName falls back to _Color, the property
							// FadeByBounds reads and writes for alpha.
							if (element.propertyName == string.Empty)
							{
								element.propertyName = "_Color";
							}
						
							temp_arr.Push(element);
							inDoorFog.elements = new InDoorFogElement[temp_arr.length];
							inDoorFog.elements = (temp_arr.ToBuiltin(typeof(InDoorFogElement))) as InDoorFogElement[];
						}
					}
				}
			}
		}
	} //class FadeByBoundsRegister


	/// <summary>
	/// Marker read by FadeByBoundsRegister. inv picks the interior prefix, inst inserts the instant
	/// text, and hide switches to the hide pattern, which takes priority over both.
	/// </summary>
	[Serializable]
	public class FadeByBoundsRegister_Tag : MonoBehaviour
	{
		public string groupName;
		
		[Header("Put a space before suffix")]
		public string suffix;
		
		public bool inv;
		public bool hide;	// force hide
		public bool inst;	// force instant
		
		public bool alsoChildren;
		
		
		public virtual void Start()
		{
		}
} //class FadeByBoundsRegister_Tag


	/// <summary>
	/// Every frame it forces alpha to 0 on fadeOut's defaultColors entries and on the material
	/// color of each GUI renderer. With guiRenderers_alsoChildren it also does this for all
	/// renderers beneath each one.
	/// </summary>
	[Serializable]
	public class HideRenderersGUI : MonoBehaviour
	{
		public FadeOut fadeOut;
		public Renderer[] guiRenderers;
		public bool guiRenderers_alsoChildren;
		
		public virtual void Start()
		{
		}
		
		public virtual void Update()
		{
			if (fadeOut != null)
			{
				for (int i = 0 ; i < fadeOut.defaultColors.Length; i++)
				{
					fadeOut.defaultColors[i].a = 0;
				}
			}
			
			for (int i = 0 ; i < guiRenderers.Length; i++)
			{
				float _alp = 0;
				Color _color;
				// Color is a struct, so the copy is edited and then assigned back; changing .a on
				// material.color directly would not reach the material.
				_color = guiRenderers[i].material.color;
				_color.a = _alp;
				guiRenderers[i].material.color = _color;
				
				
				if (guiRenderers_alsoChildren)
				{
					Renderer[] all = guiRenderers[i].gameObject.GetComponentsInChildren<Renderer>();
					for (int i2 = 0; i2 < all.Length; i2++)
					{
						float _alp2 = 0;
						Color _color2;
						_color2 = all[i2].material.color;
						_color2.a = _alp2;
						all[i2].material.color = _color2;
					}
				}
			}
		}
} //class HideRenderersGUI


	/// <summary>
	/// Settings for one message sent on implosion. tagObjs is refilled from tags, and a range of 0
	/// or less sends to every found object regardless of distance.
	/// </summary>
	[Serializable]
	public class ImplodeEffect_OnImplodeSendMsg
	{
		public string msg;
		
		public string[] tags;
		public GameObject[] tagObjs;
		
		public float range;
	}
	
	[Serializable]
	public class ImplodeEffect : MonoBehaviour
	{
		public Vector3 defScale;
		public Vector3SmoothDamp scale;
		public bool imploding;
		public ToggleBoolean imploded;
		public Renderer rend;
		public float scaleMagImplode = 0.2f;
		public GameObject implodePrefab;
		public AudioSource implodeAudio;
		
		[Space(30)]
		public ImplodeEffect_OnImplodeSendMsg[] onImplode_SendMsg;
		public Timer getTimer;
		
		
		
		/// <summary>
		/// Broadcasts each entry's msg to each cached object, for example only to objects closer
		/// than 10 units when range is 10. It relies on tagObjs having been filled by
		/// OnImplode_SendMsg_GetObjs.
		/// </summary>
		public virtual void OnImplode_SendMsg_Send()
		{
			for (int i = 0; i < onImplode_SendMsg.Length; i++)
			{
				for (int i2 = 0; i2 < onImplode_SendMsg[i].tagObjs.Length; i2++)
				{
					bool _send = true;
					if (onImplode_SendMsg[i].range > 0)
					{
						float _dist = Vector3.Distance(transform.position, onImplode_SendMsg[i].tagObjs[i2].transform.position);
						_send = (_dist<onImplode_SendMsg[i].range);
					}
					
					if (_send)
					{
						onImplode_SendMsg[i].tagObjs[i2].BroadcastMessage(onImplode_SendMsg[i].msg);
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilds each entry's tagObjs from all objects currently carrying any of its tags,
		/// replacing the previous list.
		/// </summary>
		public virtual void OnImplode_SendMsg_GetObjs()
		{
			for (int i = 0; i < onImplode_SendMsg.Length; i++)
			{
				UnityScript.Lang.Array foundObjs = new UnityScript.Lang.Array();
				for (int i2 = 0; i2 < onImplode_SendMsg[i].tags.Length; i2++)
				{
					GameObject[] tagged = GameObject.FindGameObjectsWithTag(onImplode_SendMsg[i].tags[i2]);
					for (int i3 = 0; i3 < tagged.Length; i3++)
					{
						foundObjs.Add(tagged[i3]);
					}
				}
				onImplode_SendMsg[i].tagObjs = (GameObject[])(foundObjs.ToBuiltin(typeof(GameObject)));
			}
		}
		
		

		
		
		/// <summary>
		/// Records the starting scale as the size to return to, and the first renderer on this
		/// object or its children as the one to hide.
		/// </summary>
		public virtual void Start()
		{
			defScale = transform.localScale;
			rend = GetComponentInChildren<Renderer>();
		}
		
		
		public virtual void Update()
		{
			// issue is not waiting for one frame
			// ----- could get object based on an interator on y/frame (so 100 frames to list 100 objects)
			// and set private var once all objects end up there
			// but this is better in this minor instance to avoid update cycle
			
				// realised the issue was actually the start script probably, others check to update every 0.2 seconds
			if (getTimer.current)
			{
				OnImplode_SendMsg_GetObjs();
			}
			getTimer.Update();
			
			
			
			
			// Imploding shrinks towards zero, otherwise it grows back to defScale; SmoothDamp
			// moves scale.current towards that target each frame.
			if (imploding)
			{
				scale.target = Vector3.zero;	// dont actually need defScale at the start allowing editor changes to be used
			}
			else
			{
				scale.target = defScale;	// would rather it is defScale in editor
			}
			
			scale.SmoothDamp();
			transform.localScale = scale.current;
			
			
			
			
			// Hidden once the scale vector's length falls to scaleMagImplode or below. From
			// defScale (1,1,1), with length about 1.73, it vanishes under 0.2.
			rend.enabled = (scale.current.magnitude > scaleMagImplode);
			
			imploded.current = !rend.enabled;
			imploded.Update();
			
			// The prefab, audio and messages fire when imploded reports toggledTrue after being
			// fed the hidden state above.
			if (imploded.toggledTrue)
			{
				if (implodePrefab != null)
				{
					var implosion = Instantiate(implodePrefab);
					implosion.transform.position = transform.position;
				}
				if (implodeAudio != null)
				{
					implodeAudio.Play();
				}
				
				OnImplode_SendMsg_Send();
			}
		}
	} //class ImplodeEffect



	/// <summary>
	/// Serializable data with no methods; the Space attributes only add gaps in the Unity inspector
	/// when this is shown on a component.
	/// </summary>
	[Serializable]
	public class PrefabBounds
	{
		public GameObject[] prefab;
		
		public bool playerInLoadBounds;
		public Bounds[] loadBounds;
		
		public bool forceLoad;
		public float forceLoadTime;
		
		[Space(10)]
		public bool leavePrefabDefaultPosition;
		public bool useThisAsTransformPos;
		public Transform useTransformPosition;
		public bool useTransformRotation;
		public bool useTransformScale;
		
		public bool useTransformAsBoundsCenter;
		
		[Space(10)]
		public bool usePrefabObjList;
		
		[Space(30)]
		public string setName;
		
		[Space(30)]
		public Bounds[] destroyIfOutside;
		public bool loadBackIfDestroyed;
		
		public bool useTimedDestroy;
		public bool usingTimedDestroy;
		public float timedDestroyDelay;
		
		
		
		[Space(30)]
		public bool changeScale;
		public Vector3 scale;
		
		[Space(10)]
		public BodyPartProportion[] bodyParts;
		
		[Space(10)]
		public bool useChildren;
		
		
		
		public bool setEscapeLocation;
		public Transform[] escapeLocation;
		
		
		
		public bool setPatrolPoints;
		public Transform[] patrolPoints;
		
		
		
		[Space(10)]
		
		public Material changeMaterial;
		public string[] changeMaterial_IgnoreString;
		
		public ChangeMaterialID[] changeMaterialByID;
		
		
		
		
		
		[Space(10)]
		
		
		public SendMsgFloat[] sendMsgFloat;
		public SendMsgSimple[] sendMsgSimple;
		public SendMsgVector3[] sendMsgVector3;
		public SendMsgColor[] sendMsgColor;
		
		
		[Space(30)]
		public bool ApplyLevelVColorShade;
		public bool dynamicShade;
		
		[Space(30)]
		public bool connectAnchor;
		public Vector3 connectAnchorOffset;
		
		[Space(30)]
		public bool skipActiveMng;
		public bool doNotRemove;
		
		[Space(30)]
		public bool renderQueue;
		public float renderQueue_Val;
		
		[Space(30)]
		public bool disable;
		public bool debug;
		
		[Space(30)]
		public bool loaded;
		public bool loadedOnce;
		public bool firstFrame;
		
		[Space(30)]
		public GameObject[] instances;
		
		[Space(30)]
		public int ID;
		
		
		public Prefab_SendMsgObj[] sendMessageTo;
		
		
		[Space(30)]
		public bool requireObjPresent;
		public GameObject requireObjP_obj;
		public string requireObjP_FindName;
		
		
		
		[Space(30)]
		public bool requireGameVal;
		
		public int addGameLevelString;
		public string requireGameVal_Name;
		
		
		public int requireGameVal_Value;
		
		
		public bool gotGameVal;
		
		public int gameVal;
	} //class PrefabBounds



	/// <summary>
	/// Serializable data with no methods, describing one message target, either a direct object or
	/// one found by searchString.
	/// </summary>
	[Serializable]
	public class Prefab_SendMsgObj
	{
		public string message;	// since just for. send msg, this will always be any method
		public GameObject obj;
		public bool valIsNewPrefab;
		
		[Space(30)]
		public bool search;
		public string searchString;
	} //class Prefab_SendMsgObj


	/// <summary>
	/// Serializable pairing of a replacement material with an int prefabID, with no behavior of its
	/// own.
	/// </summary>
	[Serializable]
	public class ChangeMaterialID
	{
		public Material newMaterial;
		public int prefabID;
	} //class ChangeMaterialID


	/// <summary>
	/// Serializable data with no methods; waitedFrame is a plain bool field here, with nothing in
	/// this class setting it.
	/// </summary>
	[Serializable]
	public class Obj_SendMsg_Delay
	{
		public string searchString;
		public bool waitedFrame;
		
		[Space(30)]
		public string message;
		public bool valIsNewPrefab;
		public GameObject newPrefab;
	} //class Obj_SendMsg_Delay



	/// <summary>
	/// Serializable pair of a method name and a Vector3 value, with no behavior of its own.
	/// </summary>
	[Serializable]
	public class SendMsgVector3
	{
		public string methodName;
		public Vector3 methodValue;
	} //class SendMsgVector3

	/// <summary>
	/// Serializable pair of a method name and a float value, with no behavior of its own.
	/// </summary>
	[Serializable]
	public class SendMsgFloat
	{
		public string methodName;
		public float methodValue;
	} //class SendMsgFloat
