// Stand-in for the UnityScript runtime that the converted scripts call (Boo's RuntimeServices and
// UnityScript's builtins); NuGet does not serve it.
using System.Globalization;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static string op_Addition(string lhs, object rhs) => lhs + rhs;
        // A struct is never equal to null; otherwise values compare as equal objects.
        public static bool EqualityOperator(object lhs, object rhs) => Equals(lhs, rhs);
    }
}

namespace UnityScript.Lang
{
    public static class UnityBuiltins
    {
        public static float parseFloat(float value) => value;
        public static float parseFloat(string value) =>
            float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN;
    }
}
