/*
 * Animates a chain of child bones as a swaying plant. Each frame the bones are pushed sideways by
 * nearby moving bodies, moved by a sine wave, lowered where they lean away from the bone below,
 * and tilted by their own sideways speed. Start gathers the bones, sorts them lowest first and
 * caches per-bone defaults in parallel arrays indexed like bones. Update depends on that order
 * because each bone's height is derived from the bone before it, which has already been moved in
 * the same pass.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class UnderwaterPlant : MonoBehaviour
{
	public Transform[] bones;
	public FloatSmoothDamp[] bonesPushedX;
	public float[] bonesDefaultX;
	public float[] bonesDefaultLocalY;
	public Quaternion[] bonesDefaultRotation;
	public FloatSmoothDamp[] bonesInertiaRotation;
	public float[] bonesPreviousX;
	public Rigidbody[] rigidbodyList;
	public float rigidbodyStrength;
	public float restoreShape;
	public float smoothTime;
	public float maxPush;
	public float waveSpeed;
	public float waveSize;
	public float waveLengthX;
	public float waveLengthY;
	public float rotationInertia;
	public float rotationTime;
	public UnderwaterPlant()
	{
		this.rigidbodyStrength = 1f;
		this.restoreShape = 0.1f;
		this.smoothTime = 2f;
		this.maxPush = 5f;
		this.waveSpeed = 1f;
		this.waveSize = 1f;
		this.waveLengthX = 1f;
		this.waveLengthY = 1f;
		this.rotationInertia = 1f;
		this.rotationTime = 0.3f;
	}
	
	public virtual void Start()
	{
		// GetComponentsInChildren includes this object's own transform, which the loop removes so
		// that only the bones remain.
		UnityScript.Lang.Array transforms = (UnityScript.Lang.Array)(System.Array)this.GetComponentsInChildren<Transform>();
		int i = 0;
		while (i < transforms.length)
		{
			if (RuntimeServices.EqualityOperator(transforms[i], this.transform))
			{
				transforms.RemoveAt(i);
			}
			i++;
		}
		this.bones = (Transform[])transforms.ToBuiltin(typeof(Transform));
		this.SortByYPosition(this.bones);
		this.GetRigidbodyList();
		this.bonesPushedX = new FloatSmoothDamp[this.bones.Length];
		this.bonesDefaultX = new float[this.bones.Length];
		this.bonesDefaultLocalY = new float[this.bones.Length];
		this.bonesDefaultRotation = new Quaternion[this.bones.Length];
		this.bonesInertiaRotation = new FloatSmoothDamp[this.bones.Length];
		this.bonesPreviousX = new float[this.bones.Length];
		i = 0;
		while (i < this.bones.Length)
		{
			this.bonesPushedX[i] = new FloatSmoothDamp();
			this.bonesPushedX[i].time = this.smoothTime;
			this.bonesDefaultX[i] = this.bones[i].position.x;
			if (i == 0)
			{
				this.bonesDefaultLocalY[i] = this.bones[i].position.y;
			}
			else
			{
				// Bones after the root store their height gap to the bone below: bones at y 0, 1
				// and 2.5 store 0, 1 and 1.5.
				this.bonesDefaultLocalY[i] = this.bones[i].position.y - this.bones[i - 1].position.y;
			}
			this.bonesPreviousX[i] = this.bones[i].position.x;
			this.bonesDefaultRotation[i] = this.bones[i].rotation;
			this.bonesInertiaRotation[i] = new FloatSmoothDamp();
			this.bonesInertiaRotation[i].time = this.rotationTime;
			i++;
		}
		return;
	}
	
	public virtual void Update()
	{
		for (int i = 0; i < this.bones.Length; i++)
		{
			int j = 0;
			while (j < this.rigidbodyList.Length)
			{
				if (this.rigidbodyList[j] == null)
				{
					this.GetRigidbodyList();
				}
				else
				{
					float distance = Vector3.Distance(this.rigidbodyList[j].position, this.bones[i].position);
					// Only bodies moving away from the bone push it, as in GrassInteract.
					if (Mathf.Sign(this.bones[i].position.x - this.rigidbodyList[j].position.x) != Mathf.Sign(this.rigidbodyList[j].velocity.x))
					{
						// The push shrinks with distance squared: an x speed of 3 at distance 1
						// gives 2, and at distance 2 it gives 0.
						float push = Mathf.Max(0, Mathf.Abs(this.rigidbodyList[j].velocity.x) - Mathf.Pow(distance, 2f)) * Mathf.Sign(this.rigidbodyList[j].velocity.x);
						this.bonesPushedX[i].target += push * this.rigidbodyStrength * Time.deltaTime;
						this.bonesPushedX[i].target = Mathf.Clamp(this.bonesPushedX[i].target, -this.maxPush, this.maxPush);
						// This easing runs once per pushing body and takes a fixed fraction of the
						// target back toward zero each time.
						this.bonesPushedX[i].target = Mathf.Lerp(this.bonesPushedX[i].target, 0, this.restoreShape);
						DebugUtility.DrawArrow(this.bones[i].position, Vector3.right * this.bonesPushedX[i].target);
					}
				}
				j++;
			}
			// A further frame-scaled pull toward zero lets the bone return to its rest x when
			// nothing is pushing it.
			this.bonesPushedX[i].target = Mathf.Lerp(this.bonesPushedX[i].target, 0, Time.deltaTime * this.restoreShape);
			this.bonesPushedX[i].time = this.smoothTime;
			this.bonesPushedX[i].SmoothDamp();
			// The smoothed offset is applied from the cached rest x, so neither it nor the wave
			// added next builds up across frames.
			float pushedX = this.bonesDefaultX[i] + this.bonesPushedX[i].current;
			Vector3 position = this.bones[i].position;
			position.x = pushedX;
			this.bones[i].position = position;
			float wavedX = this.bones[i].position.x + Mathf.Sin(Time.time * this.waveSpeed + this.bones[i].position.x * this.waveLengthX + this.bones[i].position.y * this.waveLengthY) * this.waveSize;
			Vector3 position2 = this.bones[i].position;
			position2.x = wavedX;
			this.bones[i].position = position2;
			if (i == 0)
			{
				float rootY = this.bonesDefaultLocalY[i];
				Vector3 position3 = this.bones[i].position;
				position3.y = rootY;
				this.bones[i].position = position3;
			}
			else
			{
				// A bone that sits sideways from the one below drops by 0.7 times the squared
				// sideways offset: a gap of 1 with an offset of 1 leaves it only 0.3 above.
				float bentY = this.bones[i - 1].position.y + this.bonesDefaultLocalY[i] - Mathf.Pow(Mathf.Abs(this.bones[i].position.x - this.bones[i - 1].position.x), 2f) * 0.7f;
				Vector3 position4 = this.bones[i].position;
				position4.y = bentY;
				this.bones[i].position = position4;
			}
			float velocityX = (this.bones[i].position.x - this.bonesPreviousX[i]) / Time.deltaTime;
			this.bonesPreviousX[i] = this.bones[i].position.x;
			// The tilt in degrees about z follows the signed square of sideways speed: speed 2
			// with rotationInertia 1 gives a target of 4.
			this.bonesInertiaRotation[i].target = Mathf.Pow(Mathf.Abs(velocityX), 2f) * Mathf.Sign(velocityX) * this.rotationInertia;
			this.bonesInertiaRotation[i].SmoothDamp();
			// Rotation is reset to the cached default before rotating, so tilts do not accumulate.
			this.bones[i].rotation = this.bonesDefaultRotation[i];
			this.bones[i].RotateAround(this.bones[i].position, Vector3.forward, this.bonesInertiaRotation[i].current);
		}
		return;
	}
	
	public virtual void GetRigidbodyList()
	{
		GameObject[] tagged = GameObject.FindGameObjectsWithTag("Affect Grass");
		this.rigidbodyList = new Rigidbody[tagged.Length];
		for (int i = 0; i < this.rigidbodyList.Length; i++)
		{
			this.rigidbodyList[i] = (Rigidbody)tagged[i].transform.parent.GetComponent(typeof(Rigidbody));
		}
		return;
	}
	
	public virtual void SortByYPosition(Transform[] transformArray)
	{
		bool swapped = false;
		// Makes one pass of adjacent swaps and calls itself until a pass makes no swap, which
		// leaves the array ordered by rising y.
		for (int i = 0; i < transformArray.Length - 1; i++)
		{
			if (transformArray[i + 1].position.y < transformArray[i].position.y)
			{
				Transform transform = transformArray[i];
				transformArray[i] = transformArray[i + 1];
				transformArray[i + 1] = transform;
				swapped = true;
			}
		}
		if (swapped)
		{
			this.SortByYPosition(transformArray);
		}
		return;
	}
}
