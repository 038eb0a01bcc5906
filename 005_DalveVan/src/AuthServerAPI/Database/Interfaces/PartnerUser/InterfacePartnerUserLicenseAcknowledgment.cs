/*
 * Wraps TablePartnerUserLicenseAcknowledgment and keys Add, Delete, Load and Update by partner
 * user id. The table object is created on first use and shared by every call. Load copies the
 * fetched row's Id, PartnerUserId and both dates into this object's properties, which hold their
 * defaults until Load runs.
 */
using System;
using DalveVan.AuthServerAPI.Database.tables;

namespace DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser
{
    public class InterfacePartnerUserLicenseAcknowledgment
    {
        private TablePartnerUserLicenseAcknowledgment _tablePartnerUserLicenseAcknowledgement;

        #region Properties 

        public DateTime AcknowledgementDate { get; private set; }
        public DateTime ExpiresDate { get; private set; }
        public int Id { get; private set; }
        public int PartnerUserId { get; private set; }

        #endregion

        #region Private Properties

        private TablePartnerUserLicenseAcknowledgment TablePartnerUserLicenseAcknowledgement
        {
            get
            {
                if (_tablePartnerUserLicenseAcknowledgement == null)
                    _tablePartnerUserLicenseAcknowledgement = new TablePartnerUserLicenseAcknowledgment();

                return _tablePartnerUserLicenseAcknowledgement;
            }
        }

        #endregion

        #region Public Methods

        public void Add(int partnerUserId, DateTime acknowledgementDate, DateTime expiresDate)
        {
            TablePartnerUserLicenseAcknowledgement.Add(partnerUserId, acknowledgementDate, expiresDate);
        }

        /// <summary>
        /// Removes every acknowledgment row of that partner user, because the table deletes by
        /// PartnerUserId.
        /// </summary>
        public void Delete(int partnerUserId)
        {
            TablePartnerUserLicenseAcknowledgement.Delete(partnerUserId);
        }

        /// <summary>
        /// If the user has no row, the table object's fields are left as they were, so the copied
        /// values are its earlier ones or its defaults.
        /// </summary>
        public void Load(int partnerUserId)
        {
            var partnerUserLicenseAcknowledgment = TablePartnerUserLicenseAcknowledgement.Get(partnerUserId);
            Id = partnerUserLicenseAcknowledgment.Id;
            PartnerUserId = partnerUserLicenseAcknowledgment.PartnerUserId;
            AcknowledgementDate = partnerUserLicenseAcknowledgment.AcknowledgeDate;
            ExpiresDate = partnerUserLicenseAcknowledgment.ExpiresDate;
        }

        public void Update(int partnerUserId, DateTime acknowledgementDate, DateTime expiresDate)
        {
            TablePartnerUserLicenseAcknowledgement.Update(partnerUserId, acknowledgementDate, expiresDate);
        }

        public void UpdateExpiresDate(DateTime expiresDate)
        {
            TablePartnerUserLicenseAcknowledgement.UpdateExpiresDate(expiresDate);
        }

        #endregion
    }
}
