// Stand-in for the headset SDK's pointer: the input module's current raycast result, which the
// host sets, and the reticle, which grows while the pointed object is in reach and shrinks otherwise.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class GvrPointerInputModule
{
    internal static GameObject target;

    public static RaycastResult CurrentRaycastResult { get { return new RaycastResult { gameObject = target }; } }

    /// <summary>Points the headset at the object, or at nothing. The objects left get OnPointerExit,
    /// the objects entered OnPointerEnter, each with its parents as the engine's event system does.</summary>
    public static void Point(GameObject newTarget)
    {
        List<EventTrigger> left = Triggers(target), entered = Triggers(newTarget);
        target = newTarget;
        foreach (EventTrigger trigger in left.Except(entered)) trigger.OnPointerExit(new PointerEventData());
        foreach (EventTrigger trigger in entered.Except(left)) trigger.OnPointerEnter(new PointerEventData());
    }

    static List<EventTrigger> Triggers(GameObject go)
    {
        var triggers = new List<EventTrigger>();
        for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            triggers.AddRange(t.gameObject.components.OfType<EventTrigger>());
        return triggers;
    }
}

public class GvrReticlePointer : MonoBehaviour
{
    const float ReticleSize = 0.02f;

    public float reticleGrowthSpeed;
    public float maxReticleDistance;

    public float ReticleInnerDiameter { get; private set; }

    void Update()
    {
        GameObject target = GvrPointerInputModule.target;
        bool inReach = target != null && Vector3.Distance(target.transform.position, Camera.main.transform.position) <= maxReticleDistance;
        ReticleInnerDiameter = Mathf.MoveTowards(ReticleInnerDiameter, inReach ? ReticleSize : 0f, reticleGrowthSpeed * Time.deltaTime);
    }
}
