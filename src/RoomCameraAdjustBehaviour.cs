/*
 * Applies per-room camera tweaks to a given Transform in its local space: a rotation, then a pull
 * back by distance, then a shift; editor edits set changed.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class RoomCameraAdjustBehaviour : MonoBehaviour
{
    public float distance = 0.0f;
    public float angle_x = 0.0f;
    public float angle_y = 0.0f;
    public float offset_x = 0.0f;
    public float offset_y = 0.0f;

    [HideInInspector]
    public bool changed;

    void OnValidate()
    {
        changed = true;
    }

	public void Adjust(Transform t) {
        // Rotating first means both translations below follow the new local axes; distance 5 moves
        // the Transform 5 units back along its rotated Z.
        if (angle_x != 0 || angle_y != 0)
            t.Rotate(angle_x, angle_y, 0, Space.Self);

        if (distance != 0)
            t.Translate (0, 0, -distance, Space.Self);

        if (offset_x != 0 || offset_y != 0)
            t.Translate (-offset_x, -offset_y, 0, Space.Self);
	} 
}
