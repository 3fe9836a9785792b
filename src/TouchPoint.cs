/*
 * A touchable point that can be switched off for a set time and shrinks out of view while off.
 * When used, it sends a named message to itself or to a chosen object. Scripts on its children set
 * disable each frame. TestAreaPos checks whether a viewport position lies inside the point's box.
 */
using UnityEngine;



[System.Serializable]
public class TouchPoint : MonoBehaviour
{
    public Renderer pointRenderer;
    public bool sizeHiding = true;
    public Vector3Lerp size;
    public bool disable;
    public bool disablePrev;
    public string broadcastMessage;
    public float disableUntil;
    public bool enableAfter;
    public bool useArea;
    public Vector2 areaSize;
	public bool onlyTgtObj;
	public GameObject sendMsgObj;
	public Color debugColor =  Color.white;
    public virtual void Start()
    {
        if (size.speed == 0)
            size.speed = 8;
    }

    public virtual void Update()
    {
        // After disableUntil has passed, disable is cleared only if enableAfter is set; otherwise
        // it keeps whatever value it had. Before disableUntil, disable is forced on.
        if (Time.time >= disableUntil) { if (enableAfter) disable = false; }
        else
            disable = true;

        if (sizeHiding)
        {
            size.Lerp();
            if (disable)
                size.target = Vector3.zero;
            else
                size.target = Vector3.one;

            if (pointRenderer != null)
            {
                // A scale shorter than 0.1 hides the renderer, so a shrunk point is not drawn at
                // all.
                if (size.current.magnitude < 0.1f)
                    pointRenderer.enabled = false;
                else
                    pointRenderer.enabled = true;
            }

            transform.localScale = size.current;
        }
    }

    public virtual void Use()
    {
		// With no target, the message is broadcast to this object and its children. With
		// onlyTgtObj set, only the target's own components get it. Otherwise it goes to the target
		// and its children.
		if (sendMsgObj == null)
			gameObject.BroadcastMessage(broadcastMessage);
        else if (onlyTgtObj)
            sendMsgObj.SendMessage(broadcastMessage);
        else
            sendMsgObj.BroadcastMessage(broadcastMessage);
    }

    public virtual void DisableFor(float duration)
    {
        disable = true;
        disableUntil = Time.time + duration;
    }

    public virtual void OnDrawGizmosSelected()
    {
    }
	
	public virtual bool TestAreaPos (Vector3 vPPos)
	{
		// areaSize gives half-widths in viewport units. Example: a point at (0.5, 0.5) with
		// areaSize (0.1, 0.05) accepts x from 0.4 to 0.6 and y from 0.45 to 0.55. The z of vPPos
		// is ignored.
		var vPoint = Camera.main.WorldToViewportPoint(transform.position);
		var rMinX = vPoint.x - areaSize.x;
        var rMinY = vPoint.y - areaSize.y;
        var r = new Rect(rMinX, rMinY, areaSize.x * 2, areaSize.y * 2);
		return r.Contains(vPPos);
	}
	
}
