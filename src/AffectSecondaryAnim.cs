/*
 * Serializable pair of a parent bone name and a local offset.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class AffectSecondaryAnim
{
	public string parentBoneName ;

	public Vector3 addLocalOffset ;
}
