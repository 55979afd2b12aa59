/*
 * Abstract host MonoBehaviour that initialises App in Start and forwards each Unity update, GUI
 * and lifecycle message to App's Fire methods. A subclass that overrides one of these must call
 * the base method, or the matching App event stops firing.
 */
using System;
using System.Xml;
using UnityEngine;

public abstract class EmptyMain : MonoBehaviour
{
    public bool DrawGui = true;

    public GUISkin skin;

    // Use this for initialization
    protected virtual void Start()
    {
        App.InitEngine(this, skin);
    }

    public void InitJit()
    { //hack for ios jit 
        int[] a = new int[0];
        Array.ConvertAll<int, string>(null, null);
        Array.ConvertAll<long, string>(null, null);
        XmlReader.Create("");
    }

    protected virtual void Update()
    {
        App.FireUpdate();
    }

    protected virtual void FixedUpdate()
    {
        App.FireFixedUpdate();
    }

    protected virtual void LateUpdate()
    {
        App.FireLateUpdate();
    }

    protected virtual void OnGUI()
    {
        // When false, all of App's GUI is skipped, including the loading background and the
        // version label.
        if (!DrawGui) return;
        App.FireOnGUI();
    }

    protected virtual void OnApplicationPause(bool pause)
    {
        App.FireOnApplicationPause(pause);
    }

    protected virtual void OnApplicationQuit()
    {
        App.FireOnApplicationQuit();
    }
}
