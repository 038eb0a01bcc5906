using System;

namespace DalveVan.Extensions
{
    /// <summary>
    /// Boolean Extensions
    /// </summary>
    public static class BooleanExtensions
    {
        /// <summary>
        /// converts a bool to a int
        /// true = 1, false = 0
        /// </summary>
        /// <returns>returns a 0 or 1</returns>
        public static Int32 ToInt32(this bool value)
        {
            // Pairs with the database bit columns, which store true as 1 and false as 0.
            return (value) ? 1 : 0;
        }
    }
}
