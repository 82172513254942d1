/*
 * Simulates wind for the active tower. Every 45 seconds it picks a new speed within the tower's
 * bounds and eases the direction object and the spin of the speed indicator toward new values over
 * fixed physics steps. The indicator's target spin is a tenth of the wind speed. GetWindForce
 * scales the direction's forward vector by the speed and halves x.
 */
using System.Collections;
using UnityEngine;

public class WindVane : MonoBehaviour
{
	public Transform windDirectionObject;
	public Transform windSpeedObject;

	float windSpeed, forceObjectSpeed;

	void Start() {

		if (GameFlowController.activeTower != null)
		{
			windDirectionObject.localEulerAngles = new Vector3(0f, Random.Range(20f, 160f));
			TurnWindOn ();
		}
	}

	public void TurnWindOff()
	{
		// Deactivating the object stops its coroutines, which halts wind changes and the indicator
		// spin.
		gameObject.SetActive(false);
		gameObject.SetActive(true);

		windSpeed = 0f;
	}

	void TurnWindOn()
	{
		StartCoroutine(WindSimulation());
		StartCoroutine(SpeedObjectRotation());
	}

	internal Vector3 GetWindForce()
	{
		Vector3 result = windDirectionObject.forward * windSpeed;
		result.x /= 2f;

		return result;
	}

	IEnumerator SpeedObjectRotation()
	{
		while (true)
		{
			yield return new WaitForFixedUpdate();
			windSpeedObject.Rotate(0f, -forceObjectSpeed, 0f);
		}
	}

	IEnumerator WindSimulation()
	{
		while (true)
		{
			StartCoroutine(UpdateWindParameters());
			yield return new WaitForSeconds(43f);
			
			// The sound plays 2 seconds before each later change of the wind.
			if (!GameFlowController.SoundMuted)
				GetComponent<AudioSource>().Play();

			yield return new WaitForSeconds(2f);
		}
	}

	IEnumerator UpdateWindParameters()
	{
		windSpeed = Random.Range(GameFlowController.activeTower.minWindForce, 
			GameFlowController.activeTower.maxWindForce);
		
		// For example, a 2 s change at a 0.02 s timestep gives 100 steps.
		int stepsCount = (int)(GameConstants.TIME_WINDVANE_CHANGE / Time.fixedDeltaTime);
		float currentDirection = windDirectionObject.forward.y;
		float targetDirection = Random.Range(currentDirection - GameFlowController.activeTower.maxWindChangeAngle, 
			currentDirection + GameFlowController.activeTower.maxWindChangeAngle);
		
		float directionStep = (targetDirection - currentDirection) / stepsCount;
		float speedStep = ((windSpeed / 10f) - forceObjectSpeed) / stepsCount;
	
		// A zero speed skips the easing, so direction and indicator spin stay as they were.
		if (windSpeed != 0f)
		{
			while (stepsCount-- > 0)
			{
				forceObjectSpeed += speedStep;
				windDirectionObject.Rotate(0f, directionStep, 0f);
				yield return new WaitForFixedUpdate();
			}
		}
	}
}
