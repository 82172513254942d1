/*
 * Moves the player in one of two ways, chosen each frame: by head tilt while an action button is
 * held (Cardboard), or by the keyboard axes. It also lets the player grab balls or press UI
 * buttons on click, and plays a step sound while walking. Slow zones call ChangeSpeed, which
 * counts nested zones and lowers playerSpeed. Leaving the last zone starts a coroutine that ramps
 * the speed back to its initial value. Head-tilt steps are scaled by speedCoeff, which
 * MovingSideward or MovingBack compute from the camera's Euler angles.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour {

	public GameObject playerCompass;
    public float playerSpeed;

    /// <summary>
    /// Used whenever a caller passes a custom coefficient of 0.
    /// </summary>
    const float defaultSlowCoeff = 0.3f;
	internal BallBehaviour ballInHand;
    internal AudioSource audioSource;
	internal bool isMoving;

    AudioSource stepsAudioSource;
	Transform playerHand;
	Vector3 respawnPos;
    IEnumerator acceleratingCoroutine;

	/// <summary>
	/// Number of slow zones currently entered; full speed is restored only when this drops back to
	/// zero.
	/// </summary>
	int slowDownCount;
    float initialSpeed, speedCoeff;
	bool canMove, preparingToMove;
	/// <summary>
	/// Euler-angle ranges in degrees, each given as lower bound then upper bound; the tilt methods
	/// widen some of them by fixed offsets.
	/// </summary>
	readonly float[] angleBoundsLeft = new float[] { 10, 35 }, angleBoundsRight = new float[] { 325, 350 }, angleBoundsBack = new float[] { 339, 353 };

	void Start () {
        audioSource = GetComponent<AudioSource>();
        stepsAudioSource = playerCompass.GetComponent<AudioSource>();

        playerHand = Camera.main.transform.GetChild(0);
        initialSpeed = playerSpeed;
        // Respawn point is 30 units above the starting position.
        respawnPos = transform.position + new Vector3(0, 30, 0);

        StartCoroutine(EnableSoundWithDelay());
		if (GameFlowController.ShowFadeAnimation)
			GameFlowController.SceneFadeOut();
	}

	void Update() {
		TryToMove();
		// While a ball is held, a click drops it even when interaction is restricted; otherwise a
		// normal click interacts.
		if (ballInHand != null) {
			if (InteractionController.Clicked(ignoreRestriction: true))
				DropItem();
		} else if (InteractionController.Clicked()) {
            TryToInteract();
        }
    }
    /// <summary>
    /// Keeps the source silent for the first second, then restores the volume it had at Start.
    /// </summary>
    IEnumerator EnableSoundWithDelay() {
        float volume = audioSource.volume;
        audioSource.volume = 0;
        yield return new WaitForSeconds(1);
        audioSource.volume = volume;
    }

	void TryToInteract () {
        GameObject curObj = GvrPointerInputModule.CurrentRaycastResult.gameObject;
		if (curObj != null) {
			if (curObj.CompareTag(GameConstants.TAG_BALL)) {
				InteractionController.InteractionBlocked = true;
				curObj.GetComponent<BallBehaviour>().Grab(playerHand);
			} else if (curObj.CompareTag(GameConstants.TAG_UI_BUTTON)) {
				var btn = curObj.GetComponent<UIButton>();
				if (btn == null) {
					// The button component may sit on an ancestor of the hit object rather than on
					// the object itself.
					btn = curObj.transform.parent.GetComponentInParent<UIButton>();
				}
					btn.Click();
			}
		}
	}
	internal void ChangeSpeed(bool slowDown, float customSlowCoeff)
    {
		if (slowDown) {
			slowDownCount++;
			// Example: initialSpeed 10 and coefficient 0 give 10 * 0.3 = 3.
			playerSpeed = initialSpeed * (customSlowCoeff != 0 ? customSlowCoeff : defaultSlowCoeff);
		} else if (--slowDownCount == 0)
            Accelerate(customSlowCoeff);
	}
    void Accelerate(float customSlowCoeff = 0) {
        // Stops the previous ramp so two coroutines never add steps to playerSpeed at once.
        if (acceleratingCoroutine != null)
            StopCoroutine(acceleratingCoroutine);
        acceleratingCoroutine = IncreaseSpeed(customSlowCoeff);
        StartCoroutine(acceleratingCoroutine);
    }
    IEnumerator IncreaseSpeed(float customSlowCoeff) {
		playerSpeed = initialSpeed * (customSlowCoeff != 0 ? customSlowCoeff : defaultSlowCoeff);
		yield return new WaitForSeconds(0.1f);
		// Splits the gap into nine increments 0.1 s apart. For example, 10 and 3 give a step of
		// about 0.78, so the ramp lasts roughly a second.
		var acceleratingStep = (initialSpeed - playerSpeed) / 9;
        // Entering another slow zone during the ramp stops it before the next step and keeps the
        // slowed speed.
        while(slowDownCount == 0 && (playerSpeed += acceleratingStep) < initialSpeed)
        {
			yield return new WaitForSeconds(0.1f);
        }
        if (slowDownCount > 0) yield break;
		// Snaps to the exact initial speed, since the last increment can overshoot or fall short.
		playerSpeed = initialSpeed;
	}

	public void ResetPlayer() {
		transform.position = respawnPos;
		InteractionController.InteractionBlocked = false;
		if (GameFlowController.InGame)
			FindObjectOfType<TextUpdater>().UpdateText();
	}

	internal void DropItem() {
        ballInHand.Drop();
		ballInHand = null;
		InteractionController.InteractionBlocked = false;
	}

	/// <summary>
	/// The button must be held for 0.35 s before walking starts. Releasing it sooner is treated as
	/// a click instead.
	/// </summary>
	IEnumerator PrepareToMove() {
		float preparingTimer = 0.35f;
		while ((preparingTimer -= Time.deltaTime) > 0) {
			if (Input.GetButtonUp(GameConstants.ACTION_BUTTON)) {
				OnCardboardClick();
				preparingToMove = canMove = false;
				yield break;
			}
			yield return null;
		}
		canMove = true;
		preparingToMove = false;
	}
    void OnCardboardClick() {
        if (ballInHand != null) {
            DropItem();
        } else if (!InteractionController.InteractionDisabled) {
            TryToInteract();
        }
    }
	void TryToMove () {
		if (InteractionController.IsCardboardSet()) { // Move by headset tilt
			if (Input.GetButton(GameConstants.ACTION_BUTTON)) {
				// While the hold is still being timed, this frame moves nothing, and only one
				// timing coroutine runs.
				if (!canMove) {
					if (!preparingToMove) {
						preparingToMove = true;
						StartCoroutine(PrepareToMove());
                    }
					return;
				}
				if (!isMoving) {
					isMoving = true;
                    if (!GameFlowController.SoundMuted)
                    {
                        StartCoroutine(PlayStepsSound());
                    }
                }
				RotateCompass();
				MakeStepViaCardboard();
			} else if (canMove && Input.GetButtonUp(GameConstants.ACTION_BUTTON)) {
                // Releasing the button after walking has started stops movement, and the next
                // press needs another hold.
                canMove = isMoving = false;
            }
		} else { // Move by wasd
			float verticalDir = Input.GetAxis("Vertical");
			float horizontalDir = Input.GetAxis("Horizontal");
            if (horizontalDir != 0 || verticalDir != 0) {
				if (!isMoving) {
					isMoving = true;
                    // Keyboard walking starts from the slowed speed and ramps up; inside a slow zone
                    // it keeps the zone's speed.
                    if (slowDownCount == 0) Accelerate();
                    if (!GameFlowController.SoundMuted)
                    {
                        StartCoroutine(PlayStepsSound());
                    }
                }
				RotateCompass();
                // Axes are applied relative to the flattened look direction, not to world axes.
                var movingVector = playerCompass.transform.forward * verticalDir + playerCompass.transform.right * horizontalDir;
				transform.Translate(movingVector * playerSpeed * Time.deltaTime);
			} else {
                isMoving = false;
            }
        }
	}
    void MakeStepViaCardboard () {
        Vector3 movingVector;
        bool right = false;
		// Sideways roll takes precedence over forward or back pitch.
		if (MovingSideward(out right)) {
			movingVector = playerCompass.transform.right;
			if (!right) movingVector = -movingVector;
		} else {
			movingVector = playerCompass.transform.forward;
			if (MovingBack()) movingVector = -movingVector;
		}
		// Clamps the tilt factor to 0..1 and maps it onto 0.3..1.0 of playerSpeed.
		speedCoeff = Mathf.Clamp01(speedCoeff) * 0.7f + defaultSlowCoeff;
        transform.Translate(movingVector * playerSpeed * Time.deltaTime * speedCoeff);
    }

    IEnumerator PlayStepsSound() {
        stepsAudioSource.UnPause();
        if (!stepsAudioSource.isPlaying)
            stepsAudioSource.Play();
        // Once isMoving turns false, the step sound is paused rather than stopped, so it resumes
        // mid-clip.
        while (isMoving) {
            yield return new WaitForFixedUpdate();
        }
		stepsAudioSource.Pause();
	}
	bool MovingBack() {
		var xAngle = Camera.main.transform.eulerAngles.x;
		// Pitch strictly between 239 and 353 means walking back, with factor (353 - x) / 14. For
		// example, x = 346 gives 0.5, and anything below 339 exceeds 1 before clamping.
		if (xAngle > angleBoundsBack[0] - 100 && xAngle < angleBoundsBack[1]) {
			speedCoeff = (angleBoundsBack[1] - xAngle) / (angleBoundsBack[1] - angleBoundsBack[0]);
			return true;
		}
		// Shifts pitch so 353 becomes 0. For example, x = 10 becomes 17, giving a factor of 17 /
		// 22 ≈ 0.77.
		xAngle += xAngle > angleBoundsBack[1] ? -angleBoundsBack[1] : 360 - angleBoundsBack[1];
		speedCoeff = xAngle / (375 - angleBoundsBack[1]);
		return false;
	}
	bool MovingSideward (out bool right) {
		var zAngle = Camera.main.transform.eulerAngles.z;
		// Roll strictly between 10 and 86 is left, with factor (z - 10) / 25, so z = 22.5 gives
		// 0.5. Roll strictly between 274 and 350 is right, mirrored from 350.
		if (zAngle > angleBoundsLeft[0] && zAngle < angleBoundsLeft[1] + 51) {
			speedCoeff = (zAngle - angleBoundsLeft[0]) / (angleBoundsLeft[1] - angleBoundsLeft[0]);
			right = false;
		} else if (zAngle > angleBoundsRight[0] - 51 && zAngle < angleBoundsRight[1]) {
			speedCoeff = (angleBoundsRight[1] - zAngle) / (angleBoundsRight[1] - angleBoundsRight[0]);
			right = true;
        }
        else return right = false;
		return true;
	}

	void RotateCompass() {
		var newForward = Camera.main.transform.forward;
		// Zeroing y keeps the compass level, so looking up or down doesn't tilt the walk
		// direction.
		newForward.y = 0;
		playerCompass.transform.rotation = Quaternion.LookRotation(newForward);
	}
}
