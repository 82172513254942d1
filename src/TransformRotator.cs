/*
 * Spins the object endlessly about the x, y or z axis chosen by the axis character, by speed/10
 * degrees per frame.
 */
using UnityEngine;
using System.Collections;

public class TransformRotator : MonoBehaviour
{
	public float speed;
	public char axis;

	void Start() {

		StartCoroutine(RotateAnimation());
	}

	IEnumerator RotateAnimation()
	{
		Transform transform = GetComponent<Transform>();
		Vector3 rotationVector;

		try
		{
			rotationVector = GetRotationVector();
		}
		catch (System.ArgumentException e)
		{
			Debug.LogError(e.Message);
			yield break;
		}
		
		while (true)
		{
			transform.Rotate(rotationVector);
			yield return new WaitForEndOfFrame();
		}
	}

	Vector3 GetRotationVector()
	{
		Vector3 result;

		switch (axis)
		{
			case 'x':
				result = new Vector3(speed, 0f);
				break;

			case 'y':
				result = new Vector3(0f, speed);
				break;

			case 'z':
				result = new Vector3(0f, 0f, speed);
				break;

			default:
				// The coroutine catches this, logs it and stops, so the object just doesn't
				// rotate.
				throw new System.ArgumentException("Invalid rotation axis on " + name);
		}

		// For example, speed 30 on 'y' gives (0, 3, 0), so three degrees per frame.
		return result / 10f;
	}
}
