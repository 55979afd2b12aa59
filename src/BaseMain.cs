/*
 * Plugin entry point: initialises BaseApp, then starts shared-asset loading.
 */
using SLua;
using UnityEngine;
using resource;

class BaseMain : IGamePlugin
{
    public void Start()
    {
        Log.LogGameState("BaseMain.Start");
        BaseApp.Init();
        BaseMM.base_loader.StartBase();
    }
}
