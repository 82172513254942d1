/*
 * Moves the catapult across the floor instead of rotating it. While the player touches this
 * object, each frame steps the catapult horizontally along the camera-to-center direction. Each
 * step is clamped inside catapultArea's rectangle, inset by half of this object's scale.
 */
using UnityEngine;

public class CatapultMovement: CatapultRotation
{
    public GameObject catapultArea;
    public Transform catapultCenter;

    Vector3 minPos, maxPos;

    /// <summary>
    /// `new` hides the base Start, and calling base.Start first keeps catapult, the audio source
    /// and moveVector set up.
    /// </summary>
    new void Start()
    {
        base.Start();
        SetMoveLimits();
    }

    void SetMoveLimits()
    {
        RectTransform rectTransform = catapultArea.GetComponent<RectTransform>();
        Vector3 worldMin = catapultArea.transform.TransformPoint(rectTransform.rect.min);
        Vector3 worldMax = catapultArea.transform.TransformPoint(rectTransform.rect.max);

        Vector3 localScale = transform.localScale;
        minPos.x = worldMin.x + localScale.x / 2f;
        maxPos.x = worldMax.x - localScale.x / 2f;
        // The z limits take their minimum from the rect's max corner and their maximum from its
        // min corner, the reverse of x.
        minPos.z = worldMax.z + localScale.z / 2f;
        maxPos.z = worldMin.z - localScale.z / 2f;
    }

    protected override void Step()
    {
        // The vector is not normalised, so the step grows with the camera's horizontal distance
        // from catapultCenter.
        moveVector = catapultCenter.position - Camera.main.transform.position;
        moveVector.y = 0;

        Vector3 nextPos = catapult.position + moveVector * movingSpeed * Time.deltaTime;
        nextPos.x = Mathf.Clamp(nextPos.x, minPos.x, maxPos.x);
        nextPos.z = Mathf.Clamp(nextPos.z, minPos.z, maxPos.z);

        catapult.position = nextPos;
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag(GameConstants.TAG_PLAYER))
            StartCoroutine(Move());
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag(GameConstants.TAG_PLAYER))
            isMoving = false;
    }
}
