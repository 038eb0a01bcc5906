using System;
using System.Web;
using DalveVan.Configuration;
using DalveVan.Extensions;

namespace DalveVan.Utility
{
    public static class SyleLioMessageUtility
    {
        public static string GetHtmlEncodedJavaScriptSystemMessage(string messageName)
        {
            return GetHtmlEncodedSystemMessage(messageName).FormatDataForJScript();
        }

        /// <summary>
        /// Casts whatever the current HTTP session stores under SESSION_CONST; a missing entry
        /// yields null.
        /// </summary>
        public static spSession GetSessionObject()
        {
            return (spSession)HttpContext.Current.Session[spSession.SESSION_CONST];
        }

        public static string GetHtmlEncodedSystemMessage(string messageName)
        {
            string ret;
            // If HelpProductName is empty, this branch falls through to the system-message lookup
            // at the end.
            if (messageName.Equals("frmTitlePrefix", StringComparison.OrdinalIgnoreCase))
            {
                ret = SyleLioConfiguration.HelpProductName;
                //if HelpProductName is populated then use that value instead.
                if (!ret.IsNullOrEmpty())
                    return ret.HtmlEncode();
            }
            else if (messageName.Equals("frmCopyright", StringComparison.OrdinalIgnoreCase))
            {
                //if HideCopyright is set then we are done and send back empty string
                ret = SyleLioConfiguration.HideCopyright;
                if (!ret.IsNullOrEmpty() && ret.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    return HttpUtility.HtmlEncode("");
                }
                // Returned unencoded because it already contains the &copy; entity, which encoding
                // would display literally; the year is the current UTC year.
                return $"&copy; 1999-{DateTime.UtcNow.Year} PelreZa Corp. All rights reserved.";
            }

            else if (messageName.Equals("frmPageTitleIcon", StringComparison.OrdinalIgnoreCase))
            {
                // A configured icon is returned as-is, without HTML encoding.
                ret = SyleLioConfiguration.PageTitleIcon;
                if (!ret.IsNullOrEmpty())
                    return ret;

                return "https://www.pelreza.example/favicon.ico";
            }

            //return the value currently in the System Messages.
            return GetSystemMessage(messageName).HtmlEncode();
        }

        public static string GetSystemMessage(string messageName)
        {
            // When the message text is empty, the supportUrl returned through the out parameter is
            // used instead.
            string ret = Util.GetSystemMessage("DalveVan.SyleLioMessages", messageName, out var supportUrl);
            if (ret.Length <= 0)
                return supportUrl;
            return ret;
        }
    }

}
