/*
 * Drives a stamina display made of four sprite groups and shakes its child Shakiness objects. Each
 * group shows one quarter of the maximum using five frames. Each frame the object moves to a fixed
 * screen point and eases a smoothed stamina toward the player's value. It then picks a frame for
 * each group from that smoothed value. A group's shake jumps to the hurt values when its frame
 * changes. The shake then settles to a steady beat while the group still holds stamina, or to zero
 * once the group is empty.
 */
using UnityEngine;

[System.Serializable]
public class StaminaGUI : MonoBehaviour
{
    /// <summary>
    /// When true, Start replaces the frame groups, the stamina and all shake arrays with ones found
    /// on this object and its children.
    /// </summary>
    public bool autoFindComponents = true;
    public UVFrameGroups frameGroups;
	public FloatLerp staminaSmooth;
	public float staminaSmoothSpeed = 5f;
    public Shakiness[] shakyBalls;
    public FloatLerp[] shakeAmount;
    public FloatLerp[] shakeSpeed;
	public float shakeAmountSpeed = 2f;
	public float beatingShakeAmount = 0.5f;
    public float beatingShakeSpeed = 6;
	public float hurtShakeAmount = 1f;
    public float hurtShakeSpeed = 30;
    public Stamina stamina;
    public string playerTag = "Player";
    // position
	public Vector2 screenPosition;
	public float cameraDistance;
    // stamina
    public float maxStamina;
	
    public virtual void Start()
    {
        if (autoFindComponents)
        {
            frameGroups = (UVFrameGroups)GetComponentInChildren(typeof(UVFrameGroups));
            GetPlayerStamina();
            shakyBalls = GetComponentsInChildren<Shakiness>();
            // There is one lerp pair per Shakiness, in the same order, so index i drives
            // shakyBalls[i].
            shakeAmount = new FloatLerp[shakyBalls.Length];
            for (int i = 0; i < (shakeAmount.Length); i++)
                shakeAmount[i] = new FloatLerp();
            shakeSpeed = new FloatLerp[shakyBalls.Length];
            for (int i = 0; i < (shakeAmount.Length); i++)
                shakeSpeed[i] = new FloatLerp();
        }
    }
	
	public virtual void GetPlayerStamina ()
	{
        var pGO = GameObject.FindGameObjectWithTag(playerTag);
        if (pGO != null)
            stamina = (Stamina)pGO.GetComponentInChildren(typeof(Stamina));
	}
	
	public virtual void Update ()
	{
		if (stamina == null)
			GetPlayerStamina();
        transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * screenPosition.x, Screen.height * screenPosition.y, cameraDistance));

        var upd = false;

        // With no player, the smoothed value keeps easing toward the last target it was given.
        if (stamina != null)
		    staminaSmooth.target = stamina.stamina;
		staminaSmooth.speed = staminaSmoothSpeed;
		staminaSmooth.Lerp();
        if (stamina != null)
            maxStamina = stamina.maxStamina;
        upd = false;
        // Each step is 4/64, which is 1/16 of the maximum. With maxStamina 64, group 3 shows frame
        // 0 above 60, frame 1 above 56, frame 2 above 52, frame 3 above 48, and frame 4 at or
        // below 48. Group 2 repeats this from 44 down to 32, group 1 from 28 down to 16, and group
        // 0 from 12 down to 0.
        if (staminaSmooth.current > maxStamina * (1f - (4f/64f)))
            upd = frameGroups.SetFrame(3, 0);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 2f))
            upd = frameGroups.SetFrame(3, 1);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 3f))
            upd = frameGroups.SetFrame(3, 2);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 4f))
            upd = frameGroups.SetFrame(3, 3);
        else
            upd = frameGroups.SetFrame(3, 4);
        // When SetFrame returns true, the shake's current value is set directly, so the jump is
        // immediate; Lerp then eases it away. Indices 0 to 3 are used directly, so at least four
        // Shakiness children are needed.
        if (upd)
        {
            shakeAmount[3].current = hurtShakeAmount;
            shakeSpeed[3].current = hurtShakeSpeed;
        }
        // The beat continues while this group is above its lowest threshold, that is, while it is
        // not yet on its empty frame.
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 4f))
        {
            shakeAmount[3].target = beatingShakeAmount;
            shakeSpeed[3].target = beatingShakeSpeed;
        }
        else
        {
            shakeAmount[3].target = 0;
            shakeSpeed[3].target = 0;
        }

        upd = false;
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 5f))
            upd = frameGroups.SetFrame(2, 0);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 6f))
            upd = frameGroups.SetFrame(2, 1);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 7f))
            upd = frameGroups.SetFrame(2, 2);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 8f))
            upd = frameGroups.SetFrame(2, 3);
        else
            upd = frameGroups.SetFrame(2, 4);
        if (upd)
        {
            shakeAmount[2].current = hurtShakeAmount;
            shakeSpeed[2].current = hurtShakeSpeed;
        }
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 8f))
        {
            shakeAmount[2].target = beatingShakeAmount;
            shakeSpeed[2].target = beatingShakeSpeed;
        }
        else
        {
            shakeAmount[2].target = 0;
            shakeSpeed[2].target = 0;
        }

        upd = false;
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 9f))
            upd = frameGroups.SetFrame(1, 0);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 10f))
            upd = frameGroups.SetFrame(1, 1);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 11f))
            upd = frameGroups.SetFrame(1, 2);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 12f))
            upd = frameGroups.SetFrame(1, 3);
        else
            upd = frameGroups.SetFrame(1, 4);
        if (upd)
        {
            shakeAmount[1].current = hurtShakeAmount;
            shakeSpeed[1].current = hurtShakeSpeed;
        }
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 12))
        {
            shakeAmount[1].target = beatingShakeAmount;
            shakeSpeed[1].target = beatingShakeSpeed;
        }
        else
        {
            shakeAmount[1].target = 0;
            shakeSpeed[1].target = 0;
        }

        upd = false;
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 13f))
            upd = frameGroups.SetFrame(0, 0);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 14f))
            upd = frameGroups.SetFrame(0, 1);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 15f))
            upd = frameGroups.SetFrame(0, 2);
        else if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 16f))
            upd = frameGroups.SetFrame(0, 3);
        else
            upd = frameGroups.SetFrame(0, 4);
        if (upd)
        {
            shakeAmount[0].current = hurtShakeAmount;
            shakeSpeed[0].current = hurtShakeSpeed;
        }
        if (staminaSmooth.current > maxStamina * (1f - (4f / 64f) * 16))
        {
            shakeAmount[0].target = beatingShakeAmount;
            shakeSpeed[0].target = beatingShakeSpeed;
        }
        else
        {
            shakeAmount[0].target = 0;
            shakeSpeed[0].target = 0;
        }

        // Both lerps use shakeAmountSpeed. The eased values are written to each Shakiness as
        // multiplier and changeSpeed.
        for (int i = 0; i < (shakyBalls.Length); i++)
        {
            shakeAmount[i].speed = shakeAmountSpeed;
            shakeSpeed[i].speed = shakeAmountSpeed;
			shakeAmount[i].Lerp();
			shakeSpeed[i].Lerp();
			shakyBalls[i].multiplier = shakeAmount[i].current;
			shakyBalls[i].changeSpeed = shakeSpeed[i].current;
        }
		
	}
	
}
