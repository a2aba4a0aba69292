using System;
using System.Collections.Generic;

using System.Reflection;
using System.Runtime.InteropServices;

namespace CalvoZo
{
    /// <summary>
    /// Provides general functionality.
    /// </summary>
    public static class General
    {
        #region Object Management

        /// <summary>
        /// Clones an object, creating a copy with all properties of the original.
        /// </summary>
        /// <param name="Object">The object to copy.</param>
        /// <returns>A copy of the Object.</returns>
        public static object Clone(object Object)
        {
            if (Object == null) { return null; }

            // Only public properties are copied, and each value is copied by reference, so the
            // copy is shallow.
            PropertyInfo[] Properties = Object.GetType().GetProperties();
            
            try
            {
                ConstructorInfo Ctor = Object.GetType().GetConstructor(new Type[] { });
                // A type with no public parameterless constructor makes Ctor null; the exception
                // that follows is caught and null is returned.
                object NewObject = Ctor.Invoke(null);

                foreach (PropertyInfo Property in Properties)
                {
                    if (Property.CanWrite)
                    {
                        Property.SetValue(NewObject, Property.GetValue(Object, null), null);
                    }
                }

                return NewObject;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region Bit Operations

        /// <summary>
        /// Tests if the bit of the value specified is high.
        /// </summary>
        /// <param name="Value">The value to test for bit highness.</param>
        /// <param name="Index">The index of the bit to check.</param>
        /// <returns>true, if the bit at the specified index is high, otherwise false.</returns>
        public static bool IsBitSet(ulong Value, int Index)
        {
            if (Index < 0)
            {
                // An Index of 64 or more is not rejected; the shift count wraps (64 acts as 0), so
                // the wrong bit gets tested.
                throw new IndexOutOfRangeException("The passed index was smaller than 0.");
            }
            ulong Mask = 1;
            Mask <<= Index;

            return AreBitsSet(Value, Mask);
        }

	    /// <summary>
        /// Tests if the bits in the flag are all high.
        /// <remarks>This method first performs an or operation between the value and the test bitsets, 
	    /// and then compares the result to the value test bitset.</remarks>
	    /// </summary>
    	/// <param name="Value">The value to check for bit highness.</param>
    	/// <param name="BitMask">The bit(s) that need to be tested for highness.</param>
    	/// <returns>true if the test bit is high, otherwise false.</returns>
    	public static bool AreBitsSet(ulong Value, ulong BitMask)
    	{
		    // True only when every bit in BitMask is set in Value, e.g. Value 0b1011 with mask
		    // 0b0011 is true; a mask of 0 is always true.
		    return Value == (Value | BitMask);
    	}

        #endregion

        #region Array Manipulation

        /// <summary>
        /// Expands an array to the specified number of elements while preserving the old existing elements.
        /// </summary>
        /// <param name="Array">Which array to expand</param>
        /// <param name="NewSize">What the size of the expanded array should be</param>
        /// <returns>The expanded array.</returns>
        public static Array RedimPreserveArray(Array Array, int NewSize)
        {
            // The result has the source's element type, and a NewSize smaller than the source
            // length makes CopyTo throw.
            Array NewArr = Array.CreateInstance(Array.GetType().GetElementType(), NewSize);
            Array.CopyTo(NewArr, 0);
            return NewArr;
        }

        #endregion

        #region Exception Manipulation

        /// <summary>
        /// Finds the exception with the specified HResult.
        /// </summary>
        /// <param name="HResult">The HResult of the exception to get an Exception instance of.</param>
        /// <returns>An Exception with the specified HResult, default constructor.</returns>
        public static Exception GetExceptionFromHResult(int HResult)
        {
            try
            {
                Marshal.ThrowExceptionForHR(HResult);
            }
            catch(Exception ex)
            {
                return ex;
            }

            // Reached for HResults that ThrowExceptionForHR does not throw on, such as success
            // codes.
            return null;
        }

        #endregion
    }
}
