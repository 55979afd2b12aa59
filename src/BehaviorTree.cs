/*
 * Holds a Lua table and a JSON string on a GameObject; Init stores both, and the class is exposed
 * to Lua.
 */
using SLua;
using UnityEngine;

[CustomLuaClass]
public class BehaviorTree : MonoBehaviour
{
    public LuaTable @this { get; set; }
    public string JsonData;

    public void Init(LuaTable table, string jsonData)
    {
        this.@this = table;
        this.JsonData = jsonData;
    }
}
