using System;
using UnityEngine;
using UnityEngine.UI;
using SLua;

namespace mygui2
{
    // receive data callback
    [SLua.DoNotToLua]
    public delegate string GetDynTextHandler(Text text, System.Object data);
}
