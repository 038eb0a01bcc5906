/*
 * Base class that captures the thread's UI culture when constructed and keeps a last-error string,
 * which subclasses clear through PerformHouseKeeping and callers read through GetLastError.
 */
using System;
using System.Globalization;
using System.Threading;
using DalveVan.Extensions;

using static System.Reflection.MethodBase;

namespace DalveVan
{
	public class LastErrorBase
	{
		protected CultureInfo CultureInfo;
        protected string SLastError = string.Empty;

        public LastErrorBase()
        {
            CultureInfo = Thread.CurrentThread.CurrentUICulture;
        }

        protected string GetSystemMessage(string messageName)
        {
            return StringExtensions.GetSystemMessage(messageName);
        }

        /// <summary>
        /// Clears the stored error before the culture check, so GetLastError returns empty even
        /// after this throws for a null CultureInfo.
        /// </summary>
        protected void PerformHouseKeeping()
        {
            SLastError = string.Empty;

            if (CultureInfo == null)
            {
                throw new Exception("spclassslib.HouseKeeping() - Culture property is not set.");
            }
        }

        public string GetLastError()
        {
            return SLastError;
        }
    }
}
