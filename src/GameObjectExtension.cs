/*
 * Extension methods that set a Transform's position, rotation or scale from separate float
 * components, or that instantiate an object at a given position, and they are exposed to Lua.
 * Every method writes into one shared static vector instead of creating a new one, so each method
 * sets all three components before it uses the vector. Position is set in world space, while
 * rotation and scale are set locally.
 */
using SLua;
using UnityEngine;

[CustomLuaClass]
public static class GameObjectExtension
{
    /// <summary>
    /// This one vector is reused by every method; its starting value is always overwritten before
    /// it is read.
    /// </summary>
    static Vector3 temp = Vector3.one;

    public static void SetPos(this GameObject obj, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        obj.transform.position = temp;
    }

    public static void SetPos(this Transform transform, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        transform.position = temp;
    }

    /// <summary>
    /// The two-argument forms keep the object's current world z, so only x and y move.
    /// </summary>
    public static void SetPos(this GameObject obj, float x, float y)
    {
        temp.x = x;
        temp.y = y;
        var transform = obj.transform;
        temp.z = transform.position.z;
        transform.position = temp;
    }

    public static void SetPos(this Transform transform, float x, float y)
    {
        temp.x = x;
        temp.y = y;
        temp.z = transform.position.z;
        transform.position = temp;
    }

    /// <summary>
    /// Angles are Euler degrees and are applied to localRotation, so the result is relative to the
    /// parent.
    /// </summary>
    public static void SetRot(this Transform transform, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        transform.localRotation = Quaternion.Euler(temp);
    }

    /// <summary>
    /// The single-angle forms set x and y to zero, which replaces any existing tilt with a pure z
    /// rotation.
    /// </summary>
    public static void SetRot(this Transform transform, float z)
    {
        temp.x = 0;
        temp.y = 0;
        temp.z = z;
        transform.localRotation = Quaternion.Euler(temp);
    }

    public static void SetRot(this GameObject obj, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        obj.transform.localRotation = Quaternion.Euler(temp);
    }

    public static void SetRot(this GameObject obj, float z)
    {
        temp.x = 0;
        temp.y = 0;
        temp.z = z;
        obj.transform.localRotation = Quaternion.Euler(temp);
    }

    /// <summary>
    /// The copy is placed at the given world position with identity rotation, and the caller
    /// receives the result as a plain Object.
    /// </summary>
    public static Object Instantiate(this Object obj, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        return Object.Instantiate(obj, temp, Quaternion.identity);
    }

    public static void SetScale(this GameObject obj, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        obj.transform.localScale = temp;
    }

    public static void SetScale(this Transform transform, float x, float y, float z)
    {
        temp.x = x;
        temp.y = y;
        temp.z = z;
        transform.localScale = temp;
    }
}
