// Part of the Microsoft Script Control stand-in (MSScriptControl): reaches the members of the objects
// that scripts use, by name whatever its case (as COM's late binding does), converting arguments the
// way VBScript does ("0" for a number, "True" for a boolean).
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace MSScriptControl
{
    internal static class Host
    {
        /// <summary>Reads a property, or calls a method, of the object.</summary>
        public static object Get(object pobjTarget, string pstrName, object[] parrArguments)
        {
            if (parrArguments.Length == 0)
            {
                PropertyInfo objProperty = FindProperty(pobjTarget.GetType(), pstrName);
                if (objProperty != null && objProperty.CanRead)
                {
                    return Invoke(() => objProperty.GetValue(pobjTarget, null));
                }
            }
            MethodInfo objMethod = FindMethod(pobjTarget.GetType(), pstrName, parrArguments.Length);
            if (objMethod == null)
            {
                throw ScriptControlClass.ScriptError(438, "Object doesn't support this property or method: '" + pstrName + "'");
            }
            ParameterInfo[] arrParameters = objMethod.GetParameters();
            object[] arrValues = new object[arrParameters.Length];
            for (int i = 0; i < arrParameters.Length; i++)
            {
                arrValues[i] = i < parrArguments.Length ? ConvertTo(parrArguments[i], arrParameters[i].ParameterType)
                    : arrParameters[i].HasDefaultValue ? arrParameters[i].DefaultValue : Type.Missing;
            }
            return Invoke(() => objMethod.Invoke(pobjTarget, arrValues));
        }

        public static void Set(object pobjTarget, string pstrName, object[] parrArguments, object pobjValue)
        {
            PropertyInfo objProperty = parrArguments.Length == 0 ? FindProperty(pobjTarget.GetType(), pstrName) : null;
            if (objProperty == null || !objProperty.CanWrite)
            {
                throw ScriptControlClass.ScriptError(438, "Object doesn't support this property or method: '" + pstrName + "'");
            }
            object objValue = ConvertTo(pobjValue, objProperty.PropertyType);
            Invoke(() =>
            {
                objProperty.SetValue(pobjTarget, objValue, null);
                return null;
            });
        }

        // A member whose name matches exactly is taken before one that matches apart from case.
        private static PropertyInfo FindProperty(Type pobjType, string pstrName)
        {
            PropertyInfo objFound = null;
            foreach (PropertyInfo objProperty in pobjType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (objProperty.GetIndexParameters().Length == 0 && objProperty.Name.Equals(pstrName, StringComparison.OrdinalIgnoreCase))
                {
                    if (objProperty.Name == pstrName)
                    {
                        return objProperty;
                    }
                    objFound = objFound ?? objProperty;
                }
            }
            return objFound;
        }

        private static MethodInfo FindMethod(Type pobjType, string pstrName, int pintArgumentCount)
        {
            MethodInfo objFound = null;
            foreach (MethodInfo objMethod in pobjType.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                ParameterInfo[] arrParameters = objMethod.GetParameters();
                int intRequired = Array.FindAll(arrParameters, p => !p.IsOptional).Length;
                if (!objMethod.IsSpecialName && objMethod.Name.Equals(pstrName, StringComparison.OrdinalIgnoreCase)
                    && pintArgumentCount >= intRequired && pintArgumentCount <= arrParameters.Length)
                {
                    if (objMethod.Name == pstrName)
                    {
                        return objMethod;
                    }
                    objFound = objFound ?? objMethod;
                }
            }
            return objFound;
        }

        private static object ConvertTo(object pobjValue, Type pobjType)
        {
            if (pobjType == typeof(object) || (pobjValue != null && pobjType.IsInstanceOfType(pobjValue)))
            {
                return pobjValue;
            }
            if (pobjType == typeof(string))
            {
                return ScriptControlClass.ToText(pobjValue);
            }
            if (pobjValue == null)
            {
                return pobjType.IsValueType ? Activator.CreateInstance(pobjType) : null;
            }
            try
            {
                bool blnValue;
                double dblValue;
                if (pobjType == typeof(bool) && pobjValue is string)
                {
                    if (bool.TryParse((string)pobjValue, out blnValue))
                    {
                        return blnValue;
                    }
                    // Numeric text is read with the invariant culture, so "0.5" gives True on any
                    // system, while VBScript reads numbers in the user's locale.
                    if (double.TryParse((string)pobjValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dblValue))
                    {
                        return dblValue != 0;
                    }
                }
                else
                {
                    return Convert.ChangeType(pobjValue, pobjType, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
            }
            throw ScriptControlClass.ScriptError(13, "Type mismatch");
        }

        /// <summary>An error the object raises comes out as a script error: its own number under 0x800A0000.</summary>
        private static object Invoke(Func<object> pobjCall)
        {
            try
            {
                return pobjCall();
            }
            catch (TargetInvocationException ex)
            {
                Exception objInner = ex.InnerException;
                int intCode = objInner is COMException ? ((COMException)objInner).ErrorCode : objInner.HResult;
                throw intCode > 0 && intCode <= 0xFFFF ? ScriptControlClass.ScriptError(intCode, objInner.Message) : new COMException(objInner.Message, intCode);
            }
        }
    }
}
