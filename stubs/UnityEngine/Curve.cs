// Stand-in for Unity (UnityEngine): not the engine; enough for the client's scripts to run.
using System;
namespace UnityEngine
{
    [Serializable]
    public partial class AnimationCurve
    {
        public AnimationCurve() { }
    }
}
