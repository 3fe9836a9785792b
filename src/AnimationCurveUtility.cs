/*
 * Static AnimationCurve helpers: SetLinear rebuilds a curve whose segments run straight between
 * keys, and GetLength reads the time of the last key.
 */
using UnityEngine;

[System.Serializable]
public class AnimationCurveUtility : MonoBehaviour
{
	public virtual void Main()
	{
	}

	/// <summary>
	/// Each key's inTangent is the slope from the previous key and its outTangent the slope to the
	/// next, with 0 at the ends. For keys (0,0), (2,4), (3,4), the middle key gets in 2 and out 0,
	/// so each segment is a straight line. Keyframe is a struct, so the input curve's keys are left
	/// as they were.
	/// </summary>
	public static AnimationCurve SetLinear(AnimationCurve smoothCurve) 
	{
		AnimationCurve retCurve = new AnimationCurve();
		for (int i = 0; i < smoothCurve.keys.Length; i ++)
		{
			float tan1 = 0;
			float tan2 = 0;
			bool isFirst = false;
			bool isLast = false;
			var a = new Vector2();
			var b = new Vector2();
			var diff = new Vector2();
			var key = smoothCurve.keys[i];
			if (i == 0)
			{
				tan1 = 0;
				isFirst = true;
			}
			if (i == smoothCurve.keys.Length - 1)
			{
				tan2 = 0;
				isLast = true;
			}
			if (!isFirst)
			{
				a.x = smoothCurve.keys[i - 1].time;
				a.y = smoothCurve.keys[i - 1].value;
				b.x = smoothCurve.keys[i].time;
				b.y = smoothCurve.keys[i].value;
				diff = b - a;
				tan1 = diff.y / diff.x;
			}
			if (!isLast)
			{
				a.x = smoothCurve.keys[i].time;
				a.y = smoothCurve.keys[i].value;
				b.x = smoothCurve.keys[i + 1].time;
				b.y = smoothCurve.keys[i + 1].value;
				diff = b - a;
				tan2 = diff.y / diff.x;
			}
			key.inTangent = tan1;
			key.outTangent = tan2;
			retCurve.AddKey(key);		
		}
		return retCurve;
	}
	
	/// <summary>
	/// Needs at least one key and relies on the curve keeping its keys sorted by time.
	/// </summary>
	public static float GetLength (AnimationCurve curve)
	{
		return curve.keys[curve.keys.Length - 1].time;
	}

}
