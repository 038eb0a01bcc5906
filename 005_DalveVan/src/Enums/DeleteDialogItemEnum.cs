/*
 * Kind of item a delete dialog targets, numbered 0 to 13. PartnerUserAudit has two further
 * variants, DeleteCurrent and DeleteAll.
 */
namespace DalveVan.Enums
{
    public enum DeleteDialogItemEnum
    {
        Client = 0,
        PartnerUser = 1,
        SsoPolicy = 2,
        SsoRole = 3,
        PartnerUserAudit = 4,
        PartnerUserAuditDeleteCurrent = 5,
        PartnerUserAuditDeleteAll = 6,
        FidoApp = 7,
        Device = 8,
        Batch = 9,
        Group = 10,
        PartnerApi = 11,
        SsoAppTemplate = 12,
        SsoCustomApp = 13
    }
}
