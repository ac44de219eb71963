/*
 * Drives a player's, goalkeeper's or referee's Animator and transform from outside calls. Callers
 * set an integer State, move the body along a step with setPlayerPosition, then orient it with
 * setLookat, which reads the finpos and speed that move leaves, so position comes before facing.
 * Start must run first, since it caches the Animator, ball, head bone and state hashes.
 */
using UnityEngine;
using System.Collections;

public class AnimationController : MonoBehaviour {

	public static int WEST = 0;
	public static int EAST = 1;
	public static int SOUTH = 2;
	public static int NORTH = 3;
	public static int NORTHEAST = 4;
	public static int NORTHWEST = 5;
	public static int SOUTHEAST = 6;
	public static int SOUTHWEST = 7;
	/// <summary>
	/// Indexed by the direction constants above, so the order must match them: WEST maps to 270,
	/// EAST to 90, SOUTH to 180 and NORTH to 0.
	/// </summary>
	public static int[] dirs_to_angle = {270,90,180,0,45,315,135,225};

	// Player's animations
	public const int STOPPED = 0;
	public const int RUNNING = 1;
	public const int JUMPING = 2;
	public const int SHOOTING = 3;
	public const int TACKLE = 4;
	public const int CELEBRATION = 5;
	public const int ONFLOOR = 6;
	public const int BAND = 8;
	public const int WAIT_BAND = 7;
	public const int STOPPED_WITH_BALL = 9;
	public const int RUNNING_WITH_BALL = 10;

	// Goalkeeper's animations
	private const int KEEPER_STOPPED = 0;
	private const int KEEPER_STOPPED_WITH_BALL = 1;
	private const int KEEPER_RUNNING = 2; 
	private const int KEEPER_RUNNING_WITH_BALL = 3;
	private const int KEEPER_JUMPING = 4;
	private const int KEEPER_JUMPING_RIGHT = 5;
	private const int KEEPER_JUMPING_LEFT = 6;
	private const int KEEPER_SHOOTING = 7;
	private const int KEEPER_TACKLE = 8;
	private const int KEEPER_ONFLOOR = 9;
	private const int KEEPER_LATERAL_MOVEMENT = 10;
	private const int KEEPER_CELEBRATION = 11;
	private const int KEEPER_SORROW = 12;

	// Referee's animations
	private const int REFEREE_STOPPED = 0;
	private const int REFEREE_RUNNING = 1;
	private const int REFEREE_RED_CARD = 2;
	private const int REFEREE_YELLOW_CARD = 3;
	private const int REFEREE_OFFSIDE = 4;
	private const int REFEREE_FAULT = 5;

	/// <summary>
	/// Last id sent to the Animator State; repeating it makes the setters do nothing.
	/// </summary>
	public int actualAnimation;
	private Vector3 pos;
	private int previousAnimation;
	private int floorState;
	private int tackleState;
	private int headState;
	private int idleShotState;
	private int runshotState;	
	private int gkSaveLeft;
	private int gkSaveRight;
	private Animator anim;
	private AudioController audioController;
	private Transform head;
	private bool isKeeper;

	private bool privatePauseState;

	public Vector3 initpos;
	public Vector3 finpos;
	/// <summary>
	/// Squared length of the current step, not a rate, written by setPlayerPosition.
	/// </summary>
	public float speed;

	private Vector3 eulerAngles;
	private Transform ballTransform;

	// Use this for initialization
	void Start () {

		// The keeper is recognised only by the object name "gk".
		if (gameObject.name == "gk") {
			isKeeper = true;
		}
		else {
			isKeeper = false;
		}
		
		// Non-keeper rigs must contain this bone path, since LateUpdate uses head without a null
		// check.
		head = transform.FindChild("player_root__CA/Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head");	
		// Compared with the current state's nameHash in setLookat, so they must match the
		// controller's layer and state names.
		floorState = Animator.StringToHash("base.fall");
		tackleState = Animator.StringToHash("base.tackle");
		headState = Animator.StringToHash("base.headShot");
		idleShotState = Animator.StringToHash("base.idleshot");
		runshotState = Animator.StringToHash("base.runshot");
		gkSaveLeft = Animator.StringToHash("base.saveLeft 1");
		gkSaveRight = Animator.StringToHash("base.saveRight 1");
				
		audioController = GameObject.Find("AudioController").GetComponent<AudioController>();	

		anim = gameObject.GetComponent<Animator>();
		
		eulerAngles = transform.eulerAngles;
		ballTransform = GameObject.FindGameObjectWithTag("ball").transform;

		actualAnimation = RUNNING;
		previousAnimation = RUNNING;
		pos = transform.position;
	}
	
	/// <summary>
	/// Keeper and referee ids use their own numbering, the KEEPER_ and REFEREE_ constants, so these
	/// setters skip setState's one-shots and previousAnimation.
	/// </summary>
	public void setStateReferee(int id) {
		if (id == actualAnimation) {
			return;
		}		
		
		anim.SetInteger("State", id);
		actualAnimation = id;
	}
	
	public void setStateKeeper(int id) {
		if (id == actualAnimation) {
			return;
		}
		
		anim.SetInteger("State", id);
		actualAnimation = id;
	}

	public void setState(int id) {
		if (id == actualAnimation) {
			return;
		}

		if (id == CELEBRATION) {
			// Parity of the truncated percentage picks a celebration: Random.value 0.437 gives 43,
			// odd, so type 1.
			if ((int)(Random.value * 100) % 2 == 0) {
				anim.SetInteger("CelebrrationType", 0);
			}
			else {
				anim.SetInteger("CelebrrationType", 1);
			}

			StartCoroutine(PlayOneShot("PlayOne"));
		}
		else if (id == BAND) {
			StartCoroutine(PlayOneShot("PlayOne"));
		}

		previousAnimation = actualAnimation;
		actualAnimation = id;
		anim.SetInteger("State", actualAnimation);
	}

	/// <summary>
	/// Holds the bool true for 0.6 seconds of scaled game time, then clears it.
	/// </summary>
	public IEnumerator PlayOneShot(string paramName)
	{
		anim.SetBool(paramName , true);
		yield return new WaitForSeconds(0.6f);
		anim.SetBool(paramName , false);
	}

	public void setPlayerPosition(Vector3 endpos, float porcent)
	{
		finpos = endpos;
		// speed is a squared distance, so 250 means about 15.8 units: shorter steps interpolate by
		// porcent, longer ones snap to endpos. Example: initpos (0,0,0) and endpos (10,0,0) give
		// 100, and porcent 0.5 places the body at (5,0,0).
		Vector3 delta = endpos-initpos;
		speed = delta.sqrMagnitude;

		if(speed < 250) {
			transform.position = Vector3.Lerp(initpos, endpos, porcent);
		}
		else {
			transform.position = endpos;
		}

		if (speed < 250) {
			anim.SetFloat("Speed", speed);
		}

		Debug.DrawLine(transform.position + transform.up.normalized*5, transform.position + transform.forward*speed + transform.up.normalized*5, Color.magenta);
	}

	public void setLookat(Vector3 next, float porcent, int dir)
	{
		AnimatorStateInfo anm = anim.GetCurrentAnimatorStateInfo(0);
		
		if (isKeeper == false) {
			if (anm.nameHash == floorState || anm.nameHash == tackleState || anm.nameHash == headState || anm.nameHash == idleShotState || anm.nameHash == runshotState || actualAnimation == ONFLOOR || actualAnimation == TACKLE || actualAnimation == JUMPING )
			{
				return;
			}
			else if (actualAnimation != ONFLOOR || actualAnimation != TACKLE || actualAnimation != JUMPING) {
				if ( actualAnimation == RUNNING || actualAnimation == SHOOTING) {

					// In the last 30% of the step the target slides from finpos toward next:
					// porcent 0.85 gives (0.85-0.7)/0.3 = 0.5, so the body faces their midpoint.
					if (porcent < 0.7) { transform.LookAt(finpos); }
					else {
						Vector3 dirfin = (next - finpos) * (porcent - 0.7f) / 0.3f;
						transform.LookAt(finpos + dirfin);
					}
				}
				else if (actualAnimation == STOPPED) {
					// Yaw only: zeroing x and z keeps the body upright when the ball is above or
					// below.
					eulerAngles = Quaternion.LookRotation(ballTransform.position-transform.position).eulerAngles;
					eulerAngles.x = 0;
					eulerAngles.z = 0;									
					transform.eulerAngles = eulerAngles;
				}
				else if (actualAnimation == BAND) {
					// dir must be a direction constant, 0 to 7.
					eulerAngles.y = dirs_to_angle[dir];
					transform.eulerAngles = eulerAngles;
				}
			}
		}
		else {
			if (anm.nameHash == gkSaveLeft || anm.nameHash == gkSaveRight || anm.nameHash == headState || actualAnimation == CELEBRATION || actualAnimation == ONFLOOR || actualAnimation == TACKLE ) {
				return;
			}
			else if (speed < 0.5f && actualAnimation != ONFLOOR && actualAnimation != CELEBRATION && actualAnimation != TACKLE ) {
				eulerAngles = Quaternion.LookRotation(ballTransform.position-transform.position).eulerAngles;
				eulerAngles.x = 0;
				eulerAngles.z = 0;	
				transform.eulerAngles = eulerAngles;
			}
			else {
				eulerAngles = Quaternion.LookRotation(ballTransform.position-transform.position).eulerAngles;
				eulerAngles.x = 0;
				eulerAngles.z = 0;
				transform.eulerAngles = eulerAngles;
			}
		}
	}

	/// <summary>
	/// Runs after the Animator poses the skeleton this frame, so the head turn below is applied on
	/// top of that pose.
	/// </summary>
	void LateUpdate()  {
		if (isKeeper) {
			return;
		}
		
		if(ballTransform != null) {
			switch (actualAnimation) {
			case RUNNING:
			case SHOOTING:
			case STOPPED:
			case TACKLE:
			case STOPPED_WITH_BALL:
			case RUNNING_WITH_BALL:					
				if(Vector3.Distance(ballTransform.position, head.position) > 3f) {				
					Quaternion lookatrot = Quaternion.LookRotation(ballTransform.position-head.position);	
					// DeltaAngle(0, a) folds angles into -180..180 before clamping; body yaw 10
					// and look yaw 350 give DeltaAngle(0,-340) = 20, inside the ±50 limit.
					float xrot = Mathf.Clamp(Mathf.DeltaAngle(0,-lookatrot.eulerAngles.x),-10f,35f);
					float yrot = Mathf.Clamp(Mathf.DeltaAngle(0, transform.eulerAngles.y - lookatrot.eulerAngles.y), -50f, 50f);
					if(yrot != 0 && xrot != 0)
						head.Rotate(yrot, 0, xrot);
				}	
				
				break;
			default:
				break;
			}
		}
	}

	public void setLookatBand(Vector3 next, float porcent, int dir) {
		// Time.deltaTime is the blend fraction: at 0.02 seconds the body looks 2% of the way from
		// finpos to next.
		transform.LookAt(Vector3.Lerp(finpos, next, Time.deltaTime));
	}

	public void setAnimationTimeScale(float newTime) {
		// Fetches the Animator here in case Start has not run yet.
		if(anim == null) {
			anim = gameObject.GetComponent<Animator>();
		}

		if (anim != null) {
			anim.speed = newTime;
		}
	}
}
