/*
 * Stored password formats numbered from 1, so the zero default names no member; Reset is 9 and
 * Invalid sits apart at 99.
 */
using System.ComponentModel;


namespace DalveVan.Enums
{
    public enum PartnerUserPasswordFormatEnum
    {
        [Description("Plain-Text")]
        PlainText=1,

        [Description("SHA-256")]
        Sha256=2,

        [Description("SHA-384")]
        Sha384=3,

        [Description("SHA-512")]
        Sha512=4,

        /// <summary>
        /// Salted 5 to 7 mirror unsalted 2 to 4 in hash order.
        /// </summary>
        [Description("Salted-SHA256")]
        Ssha256=5,

        [Description("Salted-SHA384")]
        Ssha384=6,

        [Description("Salted-SHA512")]
        Ssha512=7,

        [Description("MD5")]
        Md5=8,

        [Description("Reset")]
        Reset = 9,

        [Description("Invalid")]
        Invalid=99,
    }
}
