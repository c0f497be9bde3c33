// Stand-in for the engine's Android bridge: the UnityPlayer class hands out the phone activity
// stand-in (stubs/Android), and Handheld vibrates by printing.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly object target;
        internal AndroidJavaObject(object target) { this.target = target; }

        /// <summary>Calls the Java method of that name on the object.</summary>
        public void Call(string methodName, params object[] args)
        {
            MethodInfo m = target.GetType().GetMethod(methodName);
            if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            m.Invoke(target, args);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaClass(string className) : base(null) { this.className = className; }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (T)new AndroidJavaObject(Android.Activity.Current);
            throw new Exception($"java.lang.NoSuchFieldError: {className}.{fieldName}");
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[phone] vibrates");
    }
}
