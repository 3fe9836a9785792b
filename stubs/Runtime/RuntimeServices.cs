// Stand-in for the Boo runtime's Boo.Lang.Runtime.RuntimeServices, the helper class that code
// converted from UnityScript calls for its dynamic operations.
// What it does: the equality test the converted `==` uses (numbers by value across numeric types,
// strings by value, UnityEngine.Object through its own == so a destroyed object equals null,
// arrays element by element, a type's own == operator, else Equals); Coerce (numeric conversion,
// a type's implicit conversion operator, else the value unchanged); unboxing of any numeric value
// to int/float; string concatenation; array equality.
// What it does not do: no dynamic dispatch of other operators or members (no Invoke, GetProperty,
// SetProperty...), no ICoercible/IQuackFu support, no caching of dispatchers, and only the members
// the game's scripts call.

using System;
using System.Globalization;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        /// <summary>
        /// UnityScript's `==` on operands whose static type is object.
        /// </summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            // UnityEngine.Object decides for itself: a destroyed object compares equal to null.
            bool lhsIsUnityObjectOrNull = lhs == null || lhs is global::UnityEngine.Object;
            bool rhsIsUnityObjectOrNull = rhs == null || rhs is global::UnityEngine.Object;
            if (lhsIsUnityObjectOrNull && rhsIsUnityObjectOrNull)
            {
                return (global::UnityEngine.Object)lhs == (global::UnityEngine.Object)rhs;
            }

            if (lhs == null)
            {
                return rhs.Equals(null);
            }
            if (rhs == null)
            {
                return lhs.Equals(null);
            }

            if (IsNumber(lhs) && IsNumber(rhs))
            {
                return NumbersEqual(lhs, rhs);
            }

            if (lhs is string lhsString && rhs is string rhsString)
            {
                return string.Equals(lhsString, rhsString, StringComparison.Ordinal);
            }

            if (lhs is System.Array lhsArray && rhs is System.Array rhsArray)
            {
                return ArraysEqual(lhsArray, rhsArray);
            }

            MethodInfo userOperator = FindEqualityOperator(lhs.GetType(), lhs, rhs)
                                      ?? FindEqualityOperator(rhs.GetType(), lhs, rhs);
            if (userOperator != null)
            {
                return (bool)userOperator.Invoke(null, new[] { lhs, rhs });
            }

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// `==` between two arrays: both null, or the same length with equal elements.
        /// </summary>
        public static bool op_Equality(System.Array lhs, System.Array rhs)
        {
            if (ReferenceEquals(lhs, rhs))
            {
                return true;
            }
            if (lhs == null || rhs == null)
            {
                return false;
            }
            return ArraysEqual(lhs, rhs);
        }

        /// <summary>
        /// Converts a value for a typed use: returns it when it already fits, converts numbers
        /// between numeric types (and enums), applies an implicit conversion operator of either
        /// type, and otherwise hands the value back unchanged (the caller's cast then fails, as
        /// it would in Unity).
        /// </summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType == null)
            {
                return value;
            }
            if (toType.IsInstanceOfType(value))
            {
                return value;
            }

            Type fromType = value.GetType();

            if (toType.IsEnum && (IsNumber(value) || fromType.IsEnum))
            {
                object raw = Convert.ChangeType(value, Enum.GetUnderlyingType(toType), CultureInfo.InvariantCulture);
                return Enum.ToObject(toType, raw);
            }
            if (IsNumericType(toType) && (IsNumber(value) || fromType.IsEnum))
            {
                return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            }

            MethodInfo conversion = FindImplicitConversion(fromType, fromType, toType)
                                    ?? FindImplicitConversion(toType, fromType, toType);
            if (conversion != null)
            {
                return conversion.Invoke(null, new[] { value });
            }

            return value;
        }

        /// <summary>Any boxed number as an int.</summary>
        public static int UnboxInt32(object value)
        {
            return ToConvertibleNumber(value, typeof(int)).ToInt32(CultureInfo.InvariantCulture);
        }

        /// <summary>Any boxed number as a float.</summary>
        public static float UnboxSingle(object value)
        {
            return ToConvertibleNumber(value, typeof(float)).ToSingle(CultureInfo.InvariantCulture);
        }

        /// <summary>`string + value`, the value written out (numbers with '.' decimals).</summary>
        public static string op_Addition(string lhs, object rhs)
        {
            return string.Concat(lhs, Convert.ToString(rhs, CultureInfo.InvariantCulture));
        }

        /// <summary>`string + string`.</summary>
        public static string op_Addition(string lhs, string rhs)
        {
            return string.Concat(lhs, rhs);
        }

        // ---- helpers -------------------------------------------------------------------------

        private static bool IsNumericType(Type type)
        {
            if (type.IsEnum)
            {
                return false;
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }

        private static bool IsNumber(object value)
        {
            return value != null && IsNumericType(value.GetType());
        }

        private static bool NumbersEqual(object lhs, object rhs)
        {
            TypeCode lhsCode = Type.GetTypeCode(lhs.GetType());
            TypeCode rhsCode = Type.GetTypeCode(rhs.GetType());

            if (IsFloating(lhsCode) || IsFloating(rhsCode))
            {
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture)
                       == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            }
            // Integers and decimals: decimal holds every integral value exactly.
            return Convert.ToDecimal(lhs, CultureInfo.InvariantCulture)
                   == Convert.ToDecimal(rhs, CultureInfo.InvariantCulture);
        }

        private static bool IsFloating(TypeCode code)
        {
            return code == TypeCode.Single || code == TypeCode.Double;
        }

        private static bool ArraysEqual(System.Array lhs, System.Array rhs)
        {
            if (lhs.Length != rhs.Length)
            {
                return false;
            }
            int i = 0;
            foreach (object left in lhs)
            {
                object right = rhs.GetValue(i++);
                if (!EqualityOperator(left, right))
                {
                    return false;
                }
            }
            return true;
        }

        private static MethodInfo FindEqualityOperator(Type declaringType, object lhs, object rhs)
        {
            foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
            {
                if (method.Name != "op_Equality" || method.ReturnType != typeof(bool))
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 2
                    && parameters[0].ParameterType.IsInstanceOfType(lhs)
                    && parameters[1].ParameterType.IsInstanceOfType(rhs))
                {
                    return method;
                }
            }
            return null;
        }

        private static MethodInfo FindImplicitConversion(Type declaringType, Type fromType, Type toType)
        {
            foreach (MethodInfo method in declaringType.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (method.Name != "op_Implicit" || !toType.IsAssignableFrom(method.ReturnType))
                {
                    continue;
                }
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(fromType))
                {
                    return method;
                }
            }
            return null;
        }

        private static IConvertible ToConvertibleNumber(object value, Type target)
        {
            if (value == null)
            {
                throw new NullReferenceException("Cannot unbox null to " + target.Name + ".");
            }
            if (IsNumber(value) || value.GetType().IsEnum)
            {
                return (IConvertible)value;
            }
            throw new InvalidCastException("Cannot unbox a " + value.GetType().FullName + " to " + target.Name + ".");
        }
    }
}
