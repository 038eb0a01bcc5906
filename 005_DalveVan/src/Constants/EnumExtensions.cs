/*
 * Turns C# enum values into localized, HTML-encoded display text and numeric ids. Name and
 * Description build a resource key from the enum type and member name, then look it up in the
 * EnumResources resources for the current thread's UI culture. When the key or the value is
 * missing, they fall back to a formatted error message. GetListItems combines Name and Id to fill
 * Web Forms ListItem arrays.
 */
using Newtonsoft.Json;
using DalveVan.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Web.UI.WebControls;

namespace DalveVan.Constants
{
    public static class EnumExtensions
    {
        private static ResourceManager _enumResourceManager;

        /// <summary>
        /// The ResourceManager is created on first access and reused after that.
        /// </summary>
        private static ResourceManager EnumResourceManager
        {
            get
            {
                if (_enumResourceManager == null)
                {
                    _enumResourceManager = new ResourceManager("DalveVan.Constants.EnumResources", Assembly.GetExecutingAssembly());
                }

                return _enumResourceManager;
            }
        }

        #region List Item 

        public static ListItem[] GetListItems<T>()
            where T : Enum
        {
            // Produces one item per declared value, in Enum.GetValues order; Text is the localized
            // Name and Value is the integer Id as a string.
            return Enum.GetValues(typeof(T)).Cast<T>().ToList().Select(enumValue => new ListItem(enumValue.Name(), enumValue.Id().ToString())).ToArray();
        }

        #endregion

        #region enum types methods

        /// <summary>
        /// The cast unboxes the value straight to int, which succeeds only for enums whose
        /// underlying type is int; other underlying types throw InvalidCastException.
        /// </summary>
        public static int Id(this Enum enumValue)
        {
            return (int) Convert.ChangeType(enumValue, enumValue.GetType());
        }

        public static string Name(this Enum enumValue)
        {
            return ToStringResourceWithSuffix(enumValue, "");
        }


        public static string Description(this Enum enumValue)
        {
            return ToStringResourceWithSuffix(enumValue, "_Description");
        }

        /// <summary>
        /// A value that matches no member, such as an int cast to the enum, takes the second
        /// branch. In either error branch, a missing template resource makes string.Format throw
        /// ArgumentNullException.
        /// </summary>
        public static string ToStringResourceWithSuffix(this Enum enumValue, string resourceNameSuffix = "")
        {
            string displayName;

            if (Enum.IsDefined(enumValue.GetType(), enumValue))
            {
                var resourceName = GenerateResourceName(enumValue, resourceNameSuffix);
                var resourceValue = GetCurrentUICultureString(resourceName);

                if (resourceValue != null)
                    displayName = resourceValue;
                else
                {
                    var errorTemplate = GetCurrentUICultureString("ENUM_ERR_ResouceNameNotDefined");
                    displayName = string.Format(errorTemplate, resourceName);
                }
            }
            else
            {
                var errorTemplate = GetCurrentUICultureString("ENUM_ERR_InvalidEnumValue");
                displayName = string.Format(errorTemplate, enumValue, enumValue.GetType().Name);
            }

            return displayName.HtmlEncode();
        }

        /// <summary>
        /// ResourceManager falls back through parent cultures to the neutral resources and returns
        /// null when the name is absent from all of them.
        /// </summary>
        public static string GetCurrentUICultureString(string resourceName)
        {
            return EnumResourceManager.GetString(resourceName, System.Threading.Thread.CurrentThread.CurrentUICulture);
        }

        /// <summary>
        /// For example, AuthenticationMode.Primary with suffix "_Description" gives
        /// "ENUM_AuthenticationMode_Primary_Description"; the member part comes from the value's
        /// ToString.
        /// </summary>
        public static string GenerateResourceName(Enum enumValue, string resourceNameSuffix = "")
        {
            return $"ENUM_{enumValue.GetType().Name}_{enumValue}{resourceNameSuffix}";
        }

        #endregion
    }
}
