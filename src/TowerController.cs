/*
 * Per-level settings: a preview sprite, ball allowances per type and wind bounds. GetLimit returns
 * the allowance for a ball's type, falling back to the default count.
 */
using UnityEngine;

public class TowerController : MonoBehaviour
{
	public Sprite levelImage;
    public int defaultBallsCount, heavyBallsCount, explosiveBallsCount;
	public float minWindForce, maxWindForce, maxWindChangeAngle;

	internal int GetLimit(BallBehaviour ball)
	{
		switch (ball.type)
		{
			case BallType.HEAVY:
				return heavyBallsCount;

			case BallType.EXPLOSIVE:
				return explosiveBallsCount;

			default:
				return defaultBallsCount;
		}
	}
}
