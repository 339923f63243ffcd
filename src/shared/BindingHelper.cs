/*
 * Reads properties, writes properties and calls methods by name through Type.InvokeMember, with
 * fixed-arity overloads that pack their arguments into the array form. A null target or a null or
 * empty name returns null, or does nothing, without invoking anything. Every other call uses the
 * same binding flags. Lookups therefore ignore case, include non-public members, and see only
 * instance members declared on the object's runtime type, not inherited ones.
 */
using System.Reflection;

namespace evdeza.company.outlook.addin.shared
{
    public class BindingHelper
    {
        /// <summary>
        /// args holds the index values of an indexed property, and null reads a plain property.
        /// Exceptions thrown by the member arrive wrapped in TargetInvocationException.
        /// </summary>
        public static object GetProperty(object binder, string property, object[] args)
        {
            if (binder == null) return null;
            if (property == null || string.Empty == property) return null;
            return binder.GetType().InvokeMember(property, BindingFlags.GetProperty |
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly |
                BindingFlags.IgnoreCase | BindingFlags.Instance, null, binder, args);
        }

        public static object GetProperty(object binder, string property)
        {
            return GetProperty(binder, property, null);
        }

        public static object GetProperty(object binder, string property, object arg1)
        {
            return GetProperty(binder, property, new object[] { arg1 });
        }

        /// <summary>
        /// The last element of args is the value to assign; any earlier elements are index values.
        /// </summary>
        public static void PutProperty(object binder, string property, object[] args)
        {
            if (binder == null) return;
            if (property == null || string.Empty == property) return;
            binder.GetType().InvokeMember(property, BindingFlags.SetProperty |
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly |
                BindingFlags.IgnoreCase | BindingFlags.Instance, null, binder, args);
        }

        public static void PutProperty(object binder, string property, object arg1)
        {
            PutProperty(binder, property, new object[] { arg1 });
        }

        public static object InvokeMethod(object binder, string property, object[] args)
        {
            if (binder == null) return null;
            if (property == null || string.Empty == property) return null;
            return binder.GetType().InvokeMember(property, BindingFlags.InvokeMethod |
                BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly |
                BindingFlags.IgnoreCase | BindingFlags.Instance, null, binder, args);
        }

        public static object InvokeMethod(object binder, string property)
        {
            // An empty array rather than null, so the call binds to a parameterless method.
            return InvokeMethod(binder, property, new object[] { });
        }

        public static object InvokeMethod(object binder, string property, object arg1)
        {
            return InvokeMethod(binder, property, new object[] { arg1 });
        }

        public static object InvokeMethod(object binder, string property, object arg1, object arg2)
        {
            return InvokeMethod(binder, property, new object[] { arg1, arg2 });
        }

        public static object InvokeMethod(object binder, string property, object arg1, object arg2, object arg3)
        {
            return InvokeMethod(binder, property, new object[] { arg1, arg2, arg3 });
        }

        public static object InvokeMethod(object binder, string property, object arg1, object arg2, object arg3, object arg4)
        {
            return InvokeMethod(binder, property, new object[] { arg1, arg2, arg3, arg4 });
        }
    }
}
