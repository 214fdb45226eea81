/*
 * Turns, animates and voices a maze character each frame from the MazeManager's direction state.
 * Start finds the manager and a legacy Animation and/or an Animator. Update then compares the
 * manager's moving direction with the last one seen, lets setPlayerFacing pick a new target yaw
 * and eases toward it. It also cycles the idle clips and shadow size while stopped, and plays
 * footsteps while walking.
 */
using UnityEngine;


public class CritterController : MonoBehaviour {

    /// <summary>
    /// Despite the name this is a duration in seconds: a turn completes 0.15 s after it starts, and
    /// the same value is the move clip's cross-fade time.
    /// </summary>
    private const float rotateSpeed = 0.15f;

	public MazeManager mazeManager;
	public string otherIdle;
	public Transform shadowObject;
	public Vector3 shadowNormalSize;
	public Vector3 shadowOtherIdleSize;

	public string idleName;
	public string moveName;

	public AudioClip[] playerFootsteps;
	public float playerFootstepVolume;
	public float playerFootstepInterval;

	public SkinnedMeshRenderer skinnedMeshRenderer;

	/// <summary>
	/// Direction seen on the previous frame; Update compares it with the manager's moving direction
	/// to detect turns, starts and stops.
	/// </summary>
	private MazeManager.Directions lastDirection;
	private Animation critterAnimation;
	private Animator critterAnimator;

	/// <summary>
	/// Yaw in degrees that the current turn starts from and heads to; setPlayerFacing moves the old
	/// target into the source before choosing a new target.
	/// </summary>
	private float sourcePlayerFacing;
	private float targetPlayerFacing;

	/// <summary>
	/// Seconds since the current turn began; reset on every direction change.
	/// </summary>
	private float elapsedTime;
	private float idleTimer;
	private bool hasOtherIdle;

	private float footstepElapsedTime;
	private AudioSource lastSound;

	void Start() {
		if (mazeManager == null) {
			GameObject mazeManagerObject = GameObject.Find("MazeManager");
			if (mazeManagerObject != null)
				mazeManager = mazeManagerObject.GetComponent<MazeManager>();
			if (mazeManager == null)
				Debug.LogError("Cant find MazeManager");
		}

		critterAnimation = GetComponent<Animation>();
		if (critterAnimation == null) {
			critterAnimation = GetComponentInChildren<Animation>();
		}
		critterAnimator = GetComponent<Animator>();
		if (critterAnimator == null) {
			critterAnimator = GetComponentInChildren<Animator>();
		}

		if (idleName == null)
			idleName = "idle";
		if (moveName == null)
			moveName = "move";

		sourcePlayerFacing = 0.0f;
		targetPlayerFacing = 0.0f;

		// The second idle and the shadow swap only run when a non-empty clip name was given.
		if (otherIdle != null && otherIdle.Length > 0)
			hasOtherIdle = true;

		if (skinnedMeshRenderer == null)
			skinnedMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
	}

	public void resetIdle() {
		idleTimer = 0;
		if (hasOtherIdle && shadowObject != null)
			shadowObject.localScale = shadowNormalSize;

		if (critterAnimation != null) {
			critterAnimation.Play(idleName);
		}
		if (critterAnimator != null) {
			critterAnimator.SetBool ("isWalking", false);
		}
	}

	void Update () {
		//	Sometimes first check is before the critter controller has been updated, which leaves
		//	the player facing the wrong way. Set facing direction if comparing against
		//	stopped. Set to stopped after executing since maze manager just takes critter
		//	to stopped position if direction is stopped.
		if (mazeManager.initialDirection != MazeManager.Directions.Stopped) {
			setPlayerFacing(mazeManager.initialDirection, lastDirection);
			mazeManager.initialDirection = MazeManager.Directions.Stopped;
		}

		//	Moving direction
		if (lastDirection != mazeManager.movingDirection)
		{
			elapsedTime = 0;
			// Called before lastDirection is overwritten so setPlayerFacing still receives the
			// previous direction.
			setPlayerFacing(mazeManager.movingDirection, lastDirection);
			lastDirection = mazeManager.movingDirection;
		}

		//	Handle rotation
		Vector3 eulerAngles = transform.localEulerAngles;
		if (!Mathf.Approximately(eulerAngles.y, targetPlayerFacing)) {
			elapsedTime += Time.deltaTime;
			// LerpAngle clamps the fraction, so 0.075 s into a turn from 0 to 90 gives 45 degrees,
			// and anything past 0.15 s holds 90.
			eulerAngles.y = Mathf.LerpAngle (sourcePlayerFacing, targetPlayerFacing, elapsedTime / rotateSpeed);
			transform.localEulerAngles = eulerAngles;
		}

		if (mazeManager.movingDirection == MazeManager.Directions.Stopped
		    || mazeManager.currentDirection == MazeManager.Directions.Stopped) {
				idleTimer += Time.deltaTime;
				if (critterAnimation != null) {
					// Idle cycle: after 2 s of the plain idle, fade to the other idle; once the
					// timer passes 4 s with the other idle playing, fade back and restart the
					// count, so the other idle plays for about 2 s.
					if (hasOtherIdle && idleTimer > 2 && 
					    (critterAnimation.IsPlaying(idleName))) {
						critterAnimation.CrossFade(otherIdle, 0.25f);
					}
					else if (hasOtherIdle && idleTimer > 4 && critterAnimation.IsPlaying(otherIdle)) {
						critterAnimation.CrossFade(idleName, 0.25f);
						idleTimer = 0;
					}
					else if (!critterAnimation.IsPlaying(otherIdle))
						critterAnimation.CrossFade(idleName, 0.25f);
				}
				else if (critterAnimator != null) {
					critterAnimator.SetBool ("isWalking", false);
				}
				// Cuts off a footstep still sounding so it does not carry on after the critter
				// stops.
				if (lastSound != null)
				{
					lastSound.Stop();
					lastSound = null;
				}
			}
			else {
				idleTimer = 0;
				if (critterAnimation != null) {
					if (!critterAnimation.IsPlaying(moveName)) {
						critterAnimation.CrossFade(moveName, rotateSpeed);
					}
				}
				else if (critterAnimator != null) {
					critterAnimator.SetBool ("isWalking", true);
				}
			}

		//	Handle critter idle
		if (hasOtherIdle && shadowObject != null) {
			// The shadow takes the other-idle size whenever the other idle clip plays, or, with an
			// Animator, whenever it is not walking.
			if ((critterAnimation != null && critterAnimation.IsPlaying(otherIdle))
			    || (critterAnimator != null && critterAnimator.GetBool("isWalking") == false))
				shadowObject.localScale = shadowOtherIdleSize;
			else
				shadowObject.localScale = shadowNormalSize;
		}



		//	Handle critter footsteps
		if (playerFootsteps != null && playerFootsteps.Length > 0
			&& !mazeManager.autoSolveMaze) {
			footstepElapsedTime += Time.deltaTime;
			// The timer resets only when a step actually plays, so after a pause it is already
			// past the interval and the first step sounds at once.
			if (footstepElapsedTime >= playerFootstepInterval)
			{
				if (((critterAnimator != null) && critterAnimator.GetBool ("isWalking"))
				    || ((critterAnimation != null) && critterAnimation.IsPlaying(moveName))) {
					footstepElapsedTime = 0;

					// Uses the object's own AudioSource through AudioManager when there is one,
					// otherwise NGUITools.PlaySound; the returned source is kept so idling can
					// stop it.
					if (gameObject.audio != null) {
						lastSound = AudioManager.PlaySound(playerFootsteps[Random.Range(0, playerFootsteps.Length)],
						                                   playerFootstepVolume, gameObject.audio);
					}
					else {
						lastSound = NGUITools.PlaySound(playerFootsteps[Random.Range(0, playerFootsteps.Length)], playerFootstepVolume);
					}
				}
			}
		}
		

		
	}



	/// <summary>
	/// Sets the target yaw for a direction: North and any unlisted value give 0, East 90, South
	/// 180, West 270, or -90 when coming from North; both West values name the same heading.
	/// Stopped leaves the target as it was but still copies it into the source.
	/// </summary>
	void setPlayerFacing (MazeManager.Directions newDir, MazeManager.Directions previousDir) {
		float facingDegrees = 0.0f;

		sourcePlayerFacing = targetPlayerFacing;
		if (newDir == MazeManager.Directions.Stopped)
			return;
		
		if (newDir == MazeManager.Directions.South)
		{
			facingDegrees = 180;
		}
		else if (newDir == MazeManager.Directions.West)
		{
			if (previousDir == MazeManager.Directions.North)
				facingDegrees = -90;
			else
				facingDegrees = 270;
		}
		else if (newDir == MazeManager.Directions.East)
		{
			facingDegrees = 90;
		}
		
		targetPlayerFacing = facingDegrees;
	}




}
