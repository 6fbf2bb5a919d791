/*
 * A scene object that survives scene loads and forwards the app's focus gains and losses to one
 * assignable callback. Destroying it stops any coroutines it is running.
 */
using UnityEngine;

#pragma warning disable 1591


using System;

namespace NorneRel.Utilities.Mono
{
    public class MonoUtilityGameObject : MonoBehaviour
    {
        public Action<bool> OnApplicationFocusCallback;

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void OnApplicationFocus(bool focusStatus)
        {
            if (OnApplicationFocusCallback != null)
            {
                OnApplicationFocusCallback(focusStatus);
            }
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
