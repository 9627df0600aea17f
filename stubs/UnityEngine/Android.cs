// Stand-in for the Unity engine's AndroidJavaObject and AndroidJavaClass: the phone's Android
// activity. Each call prints one `[android] name(args)` line and answers its type's default.
using System.Collections;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string mClassName;

        internal AndroidJavaObject(string className) { mClassName = className; }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Print(methodName, args);
            // Unlike Unity, which calls the Java method and converts its result, this stub only
            // prints the call and returns the type's default, such as null for a string.
            return default(ReturnType);
        }

        // The activity for an AndroidJavaObject field (UnityPlayer.currentActivity); else the default.
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject))
            {
                return (FieldType)(object)new AndroidJavaObject(mClassName + "." + fieldName);
            }
            // Fields of any other type read as their type's default here, not the Java field's
            // value.
            return default(FieldType);
        }

        static void Print(string methodName, object[] args)
        {
            StringBuilder sb = new StringBuilder("[android] ").Append(methodName).Append('(');
            for (int i = 0; args != null && i < args.Length; i++)
            {
                sb.Append(i > 0 ? ", " : "").Append(Format(args[i]));
            }
            System.Console.WriteLine(sb.Append(')').ToString());
        }

        static string Format(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string s)
            {
                return s;
            }
            if (arg is bool b)
            {
                return b ? "true" : "false";
            }
            StringBuilder sb = new StringBuilder();
            if (arg is IDictionary map)
            {
                foreach (DictionaryEntry e in map)
                {
                    sb.Append(sb.Length > 0 ? ", " : "").Append(Format(e.Key)).Append('=').Append(Format(e.Value));
                }
                return "{" + sb + "}";
            }
            if (arg is IEnumerable list)
            {
                foreach (object o in list)
                {
                    sb.Append(sb.Length > 0 ? ", " : "").Append(Format(o));
                }
                return "[" + sb + "]";
            }
            return System.Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
