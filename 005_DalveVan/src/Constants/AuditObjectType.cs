/*
 * Defines the fixed set of audit object types and lets callers recover an instance from a stored
 * Id. Each type pairs a numeric Id with a display Name. Instances are made only through the
 * private constructor by the static properties, and are collected into All, which is the list Find
 * searches. All is declared after the properties, so static initialization in textual order has
 * created every entry before the array is built.
 */
using System.Linq;

namespace DalveVan.Constants;

public class AuditObjectType
    {
        public static AuditObjectType Batch { get; } = new AuditObjectType(3, "Batch");

        public static AuditObjectType Group { get; } = new AuditObjectType(2, "Group");

        public static AuditObjectType Partner { get; } = new AuditObjectType(5, "Partner");

        public static AuditObjectType PartnerApi { get; } = new AuditObjectType(13, "Partner Api");

        public static AuditObjectType PartnerEmailSettings { get; } = new AuditObjectType(8, "Partner Email Settings");

        public static AuditObjectType PartnerFido2Settings { get; } = new AuditObjectType(10, "Partner Fido2 Settings");

        public static AuditObjectType PartnerFidoU2FSettings { get; } = new AuditObjectType(9, "Partner Fido U2F Settings");

        public static AuditObjectType PartnerFidoUAFSettings { get; } = new AuditObjectType(11, "Partner Fido UAF Settings");

        public static AuditObjectType PartnerSettings { get; } = new AuditObjectType(6, "Partner Settings");

        public static AuditObjectType PartnerSmsSettings { get; } = new AuditObjectType(7, "Partner Sms Settings");

        public static AuditObjectType PartnerUser { get; } = new AuditObjectType(0, "Partner User");

        public static AuditObjectType Sso { get; } = new AuditObjectType(12, "Sso");

        /// <summary>
        /// Inside this class the simple name System binds to this property. A namespace-qualified
        /// name written in the class body, such as System.String, would therefore not compile;
        /// global::System reaches the namespace.
        /// </summary>
        public static AuditObjectType System { get; } = new AuditObjectType(4, "System");

        public static AuditObjectType Token { get; } = new AuditObjectType(1, "Token");

        public static AuditObjectType AuditLog { get; } = new AuditObjectType(14, "Audit Log");

        public static AuditObjectType SsoRole { get; } = new AuditObjectType(15, "Sso Role");
        public static AuditObjectType SsoPolicy { get; } = new AuditObjectType(16, "Sso Policy");
        public static AuditObjectType PartnerUserFido2Key { get; set; }
        public static AuditObjectType SsoAppTemplate { get; } = new AuditObjectType(17, "Sso System App Template");
        public static AuditObjectType SsoCustomApp { get; } = new AuditObjectType(19, "Sso Custom App Template");
        public static AuditObjectType PartnerUserFidoApp { get; } = new AuditObjectType(18, "Partner User Fido App");
        public static AuditObjectType NotificationTemplate { get; } = new AuditObjectType(20, "Notification Template");
        public static readonly AuditObjectType[] All =
        {
            Batch, Group, Partner, PartnerApi, PartnerEmailSettings, PartnerFido2Settings, PartnerFidoU2FSettings, PartnerFidoUAFSettings, PartnerSettings,
            PartnerSmsSettings, PartnerUser, Sso, System, Token,AuditLog	,SsoRole, SsoPolicy, SsoAppTemplate, PartnerUserFidoApp, SsoCustomApp, NotificationTemplate
        };

        private AuditObjectType(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Returns the entry in All whose Id equals id, or null when none does. The Ids here cover
        /// 0 to 20 with each used once, so Find(21) gives null and Find(0) gives PartnerUser. A
        /// repeated Id would make SingleOrDefault throw InvalidOperationException.
        /// </summary>
        public
            static
            AuditObjectType
            Find(int id)
        {
            return All.SingleOrDefault(auditObjectType => auditObjectType.Id == id);
        }

        public int Id { get; }

        /// <summary>
        /// Display text that may contain spaces and differ from the property name; for example,
        /// SsoCustomApp has the Name "Sso Custom App Template".
        /// </summary>
        public string Name { get; }
    }
