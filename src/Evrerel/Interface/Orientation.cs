using System;
using UnityEngine;

namespace Evrerel.Interface
{
    /// <summary>
    /// Watches the screen and raises OrientationChanged when it turns between portrait and
    /// landscape.
    /// </summary>
    public class Orientation : MonoBehaviour
    {
        public event Action OrientationChanged;

        bool landscape;

        void Awake()
        {
            landscape = Screen.width > Screen.height;
        }

        void Update()
        {
            bool now = Screen.width > Screen.height;
            if (now != landscape)
            {
                landscape = now;
                OrientationChanged.Raise();
            }
        }
    }
}
