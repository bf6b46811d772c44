using System;
using System.IO;

namespace Evdebex.Common
{
    public static class ArrayExt
    {
        /// <summary>
        /// Array Clone Method
        /// If array item is valuetype, use array.Copy.
        /// Or If Item is reference type, use item.Clone or deep copy.
        /// </summary>
        public static T[] SubArray<T>(this T[] array, int index, int length)
        {
            T[] subArray = new T[length];

            // Value-type elements are copied bit for bit, so a struct holding references shares
            // them with the source.
            if (typeof(T).IsValueType)
            {
                //Copy
                Array.Copy(array, index, subArray, 0, length);
            }
            else
            {
                //Item Clone
                for (int i = index; i < length + index && i < array.Length; i++)
                {
                    // A null element is not ICloneable and BinaryFormatter cannot serialize null,
                    // so it is copied as null.
                    if (array[i] == null)
                    {
                        subArray[i - index] = default(T);
                    }
                    else if (array[i] is ICloneable)
                    {
                        subArray[i - index] = (T)((ICloneable)array[i]).Clone();
                    }
                    else
                    {
                        // The fallback needs every element and everything it references to be
                        // marked Serializable; otherwise Serialize throws.
                        subArray[i - index] = (T)CloneObject(array[i]);
                    }
                }
            }

            return subArray;
        }

        private static object CloneObject(object obj)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter
                = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                formatter.Serialize(ms, obj);
                // Rewind so Deserialize reads from the start of what was just written.
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                return formatter.Deserialize(ms);
            }
        }
    }
}
