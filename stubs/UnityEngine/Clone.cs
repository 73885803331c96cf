// Stand-in for the Unity engine: Instantiate as a deep clone of an object tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            return null;
        }
    }
}
