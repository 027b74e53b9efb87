/*
 * Makes a shallow copy by creating a new instance of the same runtime type and copying every
 * public writable property value into it. Reference-typed values such as dictionaries end up
 * shared between the two objects, and public fields are not copied.
 */
using System;
using System.Reflection;

namespace ZenriRen
{
    public static class ObjectCopy
    {
        public static object Copy(object o)
        {
            Type objectType = o.GetType();
            PropertyInfo[] propertyInfo = objectType.GetProperties();
            object tagetObj = objectType.InvokeMember("", BindingFlags.CreateInstance, null, o, null);
            foreach (PropertyInfo pl in propertyInfo)
            {
                if (pl.CanWrite)
                {
                    object value = pl.GetValue(o, null);
                    pl.SetValue(tagetObj, value, null);
                }
            }
            return tagetObj;
        }
    }
}
