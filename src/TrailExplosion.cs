/*
 * One-shot trigger: setting explode fires the PiecesExplosion, gives each TimedDestroy a random
 * trigger time within piecesDurationRange, then clears itself.
 */
using UnityEngine;

[System.Serializable]
public class TrailExplosion : MonoBehaviour
{
	public PiecesExplosion explosion;
	public TimedDestroy[] piecesDestroy;
	public Vector2 piecesDurationRange;
	public bool explode;
	
	public virtual void Start ()
	{
		
	}
	
	public virtual void Update()
	{
		if(explode)
		{
			explode = false;
			explosion.explode = true;
			for (var i = 0; i < piecesDestroy.Length; i++)
			{
				piecesDestroy[i].destroyTriggerTime = Random.Range(piecesDurationRange.x, piecesDurationRange.y);
				piecesDestroy[i].activate = true;
			}
		}
	}
}
