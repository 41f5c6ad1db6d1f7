// Stand-in for the Unity engine, which can't run here: the two UI components the scripts use.
// Button is the project's own script, so none is defined here.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; }
    }

    public class Image : Behaviour
    {
        float Fill = 1;
        public float fillAmount { get => Fill; set => Fill = Math.Clamp(value, 0, 1); }
    }
}
