// Stand-in for Beautiful Transitions' TransitionHelper: transitions finish at once, showing or hiding the object.
using System;
using UnityEngine;

namespace FlipWebApps.BeautifulTransitions.Scripts.Transitions
{
    public static class TransitionHelper
    {
        public static void TransitionIn(GameObject go, Action onComplete = null)
        {
            go.SetActive(true);
            onComplete?.Invoke();
        }

        public static void TransitionOut(GameObject go, Action onComplete = null)
        {
            go.SetActive(false);
            onComplete?.Invoke();
        }
    }
}
