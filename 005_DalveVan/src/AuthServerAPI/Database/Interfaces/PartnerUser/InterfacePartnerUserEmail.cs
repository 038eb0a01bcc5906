/*
 * Wraps TablePartnerUserEmail for a partner user's email row. Add and Load take a partner user id,
 * while Delete and Update take the email row's own Id. Load copies the row found by Get into this
 * object's properties.
 */
using DalveVan.AuthServerAPI.Database.tables;

namespace DalveVan.AuthServerAPI.Database.Interfaces.PartnerUser
{
    public class InterfacePartnerUserEmail
    {
        TablePartnerUserEmail _tablePartnerUserEmail;

        public string EmailAddress { get; private set; }
        public int Id { get; private set; }
        public int PartnerUserId { get; private set; }

        #region Private Properties

        /// <summary>
        /// Created on first access and reused, so every call here goes through one table object.
        /// </summary>
        private TablePartnerUserEmail TablePartnerUserEmail
        {
            get
            {
                if (_tablePartnerUserEmail == null)
                    _tablePartnerUserEmail = new TablePartnerUserEmail();

                return _tablePartnerUserEmail;
            }
        }

        #endregion

        #region Public Methods

        public void Add(int partnerUserId, string emailAddress)
        {
            TablePartnerUserEmail.Add(partnerUserId, emailAddress);
        }

        public void Delete(int id)
        {
            TablePartnerUserEmail.Delete(id);
        }

        public void Load(int partnerUserId)
        {
            var partnerUserEmail = TablePartnerUserEmail.Get(partnerUserId);
            Id = partnerUserEmail.Id;
            PartnerUserId = partnerUserEmail.PartnerUserId;
            EmailAddress = partnerUserEmail.EmailAddress;
        }

        public void Update(int id, string emailAddress)
        {
            TablePartnerUserEmail.Update(id, emailAddress);
        }

        #endregion

    }
}
