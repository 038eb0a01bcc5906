using System;

namespace DalveVan.ViewModel.PartnerUser.LicenseAcknowledgment
{
    /// <summary>
    /// One licence acknowledgment row with the partner and user names.
    /// </summary>
    public class PartnerUserLicenseAcknowledgmentViewModel
    {
        public PartnerUserLicenseAcknowledgmentViewModel(string partnerName, string partnerUserFullName,
            string partnerUserLoginName, DateTime acknowledgeDate, DateTime expiresDate)
        {
            PartnerName = partnerName;
            PartnerUserFullName = partnerUserFullName;
            PartnerUserLoginName = partnerUserLoginName;
            AcknowledgeDate = acknowledgeDate;
            ExpiresDate = expiresDate;
        }

        public string PartnerName { get; }
        public string PartnerUserFullName { get; }
        public string PartnerUserLoginName { get; }
        public DateTime AcknowledgeDate { get; }
        public DateTime ExpiresDate { get; }
    }
}
