using System.Collections;
using System.Reflection;

namespace CYVANO.Common.Utilities
{
    public static class Objects
    {
        /// <summary>
        /// True for null and for an object whose public fields all hold their defaults, as
        /// JsonUtility leaves a nested object that was missing from the JSON.
        /// </summary>
        public static bool IsEmpty(object obj)
        {
            if (obj == null) return true;
            if (obj is string) return ((string)obj).Length == 0;
            if (obj is ICollection) return ((ICollection)obj).Count == 0;

            var type = obj.GetType();
            if (type.IsValueType) return obj.Equals(System.Activator.CreateInstance(type));

            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!IsEmpty(field.GetValue(obj))) return false;
            }
            return true;
        }
    }
}
