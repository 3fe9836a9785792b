/*
 * Holds an editable AnimationCurve; its Unity callbacks are empty.
 */
using UnityEngine;

[System.Serializable]
public class LevelMatBlend : MonoBehaviour
{
	public AnimationCurve globalCurve;
    public virtual void Start(){}
    public virtual void Update(){}
    public virtual void Main(){}
}
