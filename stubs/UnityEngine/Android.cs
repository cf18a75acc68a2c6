// Stand-in for the Unity engine's bridge to the Android host app (AndroidJavaObject/AndroidJavaClass): calls reach the C# class of the same full name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        readonly Type type;
        readonly object instance;

        // Creates an instance of the C# class with the host class's full name.
        public AndroidJavaObject(string className, params object[] args) : this(className, Find(className), null)
        {
            if (type != null) instance = Activator.CreateInstance(type, args);
        }

        internal AndroidJavaObject(string className, Type type, object instance)
        {
            this.className = className;
            this.type = type;
            this.instance = instance;
        }

        internal static Type Find(string name) => Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);

        // The public method of that name and argument count, on the instance or static.
        public T Call<T>(string methodName, params object[] args)
        {
            var m = type?.GetMethods().FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length && (x.IsStatic || instance != null));
            if (m == null) { Missing(methodName); return default; }
            return Wrap<T>(m.Invoke(m.IsStatic ? null : instance, BindingFlags.DoNotWrapExceptions, null, args, null));
        }

        public T GetStatic<T>(string fieldName)
        {
            var f = type?.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            var p = type?.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f == null && p == null) { Missing(fieldName); return default; }
            return Wrap<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        void Missing(string member) => Debug.Log("AndroidJavaObject: " + (type == null ? "no class " + className + " for " : "no member " + className + ".") + member);

        static T Wrap<T>(object v) => v != null && typeof(T) == typeof(AndroidJavaObject) && !(v is AndroidJavaObject)
            ? (T)(object)new AndroidJavaObject(v.GetType().FullName, v.GetType(), v) : v == null ? default : (T)v;

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, Find(className), null) { }
    }
}
