using System;
using UnityEngine;

[Serializable]
public class CharacterScriptMng : MonoBehaviour
{
	public Rigidbody rb;
	public Animation animComp;
	
	public IdleAnimation idleAnimation;
	public SideMovement sideMovement;
	public SideMovementAnimation sideMovementAnimation;
	public JumpSwim jumpSwim;
	public JumpSwimAnimation jumpSwimAnimation;
	public LookUp lookUp;
	public Crouch crouch;
	public p isGrounded;
	public SideDetection sideDetection;
	public StopFrictionDrag frictionDrag;
	public ForceFriction forceFriction;
	public MeleeAttack meleeAttack;
	public MeleeAttackSimple meleeAttackSimple;
	public Health health;
	public WingedFlight wingedFlight;
	public WingedFlightAI wingedFlightAI;
	public SpineBalance spineBalance;
	public GroundAngle groundAngle;
	public ControllerInput input;
	public UVFrameGroups frameGroups;
	public FeetParticle feetParticle;
	public Death death;
	public MaxRigidbodyDeltaPos maxRBDelta;
	public BounceSound bounceSound;
	
	#if true	
	public CharacterScriptMng()
	{
	}

	public virtual void Start()
	{
		rb = (Rigidbody) GetComponentInChildren(typeof(Rigidbody));
		animComp = (Animation) GetComponentInChildren(typeof(Animation));
		
		idleAnimation = (IdleAnimation) GetComponentInChildren(typeof(IdleAnimation));
		sideMovement = (SideMovement) GetComponentInChildren(typeof(SideMovement));
		sideMovementAnimation = (SideMovementAnimation) GetComponentInChildren(typeof(SideMovementAnimation));
		jumpSwim = (JumpSwim) GetComponentInChildren(typeof(JumpSwim));
		jumpSwimAnimation = (JumpSwimAnimation) GetComponentInChildren(typeof(JumpSwimAnimation));
		lookUp = (LookUp) GetComponentInChildren(typeof(LookUp));
		crouch = (Crouch) GetComponentInChildren(typeof(Crouch));
		isGrounded = (p) GetComponentInChildren(typeof(p));
		sideDetection = (SideDetection) GetComponentInChildren(typeof(SideDetection));
		frictionDrag = (StopFrictionDrag) GetComponentInChildren(typeof(StopFrictionDrag));
		forceFriction = (ForceFriction) GetComponentInChildren(typeof(ForceFriction));
		meleeAttack = (MeleeAttack) GetComponentInChildren(typeof(MeleeAttack));
		meleeAttackSimple = (MeleeAttackSimple) GetComponentInChildren(typeof(MeleeAttackSimple));
		health = (Health) GetComponentInChildren(typeof(Health));
		wingedFlight = (WingedFlight) GetComponentInChildren(typeof(WingedFlight));
		wingedFlightAI = (WingedFlightAI) GetComponentInChildren(typeof(WingedFlightAI));
		spineBalance = (SpineBalance) GetComponentInChildren(typeof(SpineBalance));
		groundAngle = (GroundAngle) GetComponentInChildren(typeof(GroundAngle));
		input = (ControllerInput) GetComponentInChildren(typeof(ControllerInput));
		frameGroups = (UVFrameGroups) GetComponentInChildren(typeof(UVFrameGroups));
		feetParticle = (FeetParticle) GetComponentInChildren(typeof(FeetParticle));
		death = (Death) GetComponentInChildren(typeof(Death));
		maxRBDelta = (MaxRigidbodyDeltaPos) GetComponentInChildren(typeof(MaxRigidbodyDeltaPos));
		bounceSound = (BounceSound) GetComponentInChildren(typeof(BounceSound));
		
	}

	public virtual void Main()
	{
	}
	#endif
}
