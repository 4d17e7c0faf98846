// Stand-in for the engine's bridge to the Android Java side. The device is not rebuilt: the current
// activity takes the ad calls (logged), and the SMS billing class's getInstance() gives the billing,
// which answers every Buy unpaid: on the next frame it sends purchaseFailed(item) to the objects
// that take it, as the Java side's message to the game would. Nothing here makes a purchase succeed.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string method, params object[] args) => Call<object>(method, args);
        public T Call<T>(string method, params object[] args)
        {
            Engine.Write("android: " + className + "." + method + "(" + string.Join(", ", args) + ")");
            if (this is SmsBilling && method == "Buy" && args.Length == 1)
            {
                string item = args[0] as string;
                Engine.Later(() =>
                {
                    foreach (GameObject go in Engine.Receivers("purchaseFailed", item).ToList())
                        go.SendMessage("purchaseFailed", item);
                });
            }
            return default;
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T CallStatic<T>(string method, params object[] args)
        {
            Engine.Write("android: " + className + "." + method + "()");
            object result = method == "getInstance" ? new SmsBilling(className) : null;
            return (T)result;
        }

        public T GetStatic<T>(string field)
        {
            object result = field == "currentActivity" ? new AndroidJavaObject(field) : null;
            return (T)result;
        }
    }

    sealed class SmsBilling : AndroidJavaObject
    {
        public SmsBilling(string className) : base(className) { }
    }
}
