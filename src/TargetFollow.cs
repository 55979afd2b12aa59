using UnityEngine;

/// <summary>
/// Moves this object to the target's x and y while keeping its own z, for example a camera.
/// </summary>
public class TargetFollow : MonoBehaviour
{
    public Transform target;
    
    // Update is called once per frame
    void LateUpdate()
    {
        if(!target)
            return;

        transform.position = new Vector3(target.position.x, target.position.y, transform.position.z);
    }
}
