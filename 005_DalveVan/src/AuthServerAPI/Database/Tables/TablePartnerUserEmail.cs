/*
 * Maps the PartnerUserEmail table as one mutable record. Each public method first sets the
 * properties it needs, then runs its SQL through the base repository, whose Set*Parameters
 * overrides build SqlCommand parameters from those properties. Get returns this same instance
 * after ReadDataReader has loaded the first matching row into it. Add stores the new identity in
 * Id, and inserted rows always get IsPrimary 0.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.AuthServerAPI.Database.tables
{
    public class TablePartnerUserEmail : PelreZaRepository
    {
        #region Read-Only Properties

        public Int32 Id { get; private set; }
        public string EmailAddress { get; private set; }
        public bool IsPrimary { get; private set; }
        public Int32 PartnerUserId { get; private set; }

        #endregion

        /// <summary>
        /// Reads at most the first row; when there is no row, every property keeps its previous
        /// value.
        /// </summary>
        protected override void ReadDataReader(SqlDataReader dataReader)
        {
            if (dataReader.Read() == false)
                return;

            Id = dataReader["Id"].ToInt32();
            PartnerUserId = dataReader["PartnerUserId"].ToInt32();
            EmailAddress = dataReader["EmailAddress"].ToString();
        }

        protected override void SetAddParameters(SqlCommand command)
        {
            // Output parameter, filled by SET @Id = SCOPE_IDENTITY() in Add's INSERT.
            command.AddParameterInt("Id", isOutput: true);

            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
            command.AddAndSetParameterNVarchar("EmailAddress", EmailAddress, 100);
        }

        protected override void SetDeleteParameters(SqlCommand command)
        {
            command.AddAndSetParameterInt("Id", Id);
        }

        protected override void SetSelectParameters(SqlCommand command)
        {
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
        }

        protected override void SetUpdateParameters(SqlCommand command)
        {
            command.AddAndSetParameterInt("Id", Id);
            command.AddAndSetParameterNVarchar("EmailAddress", EmailAddress, 100);
        }

        #region Public Methods

        public void Add(int partnerUserId, string emailAddress)
        {
            PartnerUserId = partnerUserId;
            EmailAddress = emailAddress;
            var sql = @"INSERT INTO [PartnerUserEmail] (PartnerUserId
                                                       , EmailAddress
                                                       , IsPrimary) 
                            VALUES (@PartnerUserId
                                  , @EmailAddress
                                  , 0) 
                            SET @Id = SCOPE_IDENTITY();";

            // The INSERT's values come from SetAddParameters, which reads PartnerUserId and
            // EmailAddress, so both are assigned above before this call.
            Id = Add(sql);
        }

        public void Delete(int id)
        {
            Id = id;
            var sql = @"DELETE 
                        FROM [PartnerUserEmail] 
                        WHERE Id = @Id";

            Delete(sql);
        }

        /// <summary>
        /// If a user has several email rows, only the first one returned is loaded.
        /// </summary>
        public TablePartnerUserEmail Get(int partnerUserId)
        {
            PartnerUserId = partnerUserId;
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@PartnerUserId", partnerUserId)
            };

            var sql = @"SELECT Id
                              , PartnerUserId
                              , EmailAddress 
                        FROM [PartnerUserEmail] 
                        WHERE PartnerUserId = @PartnerUserId";

            GetDataReader(sql, parameters.ToArray());

            return this;
        }

        /// <summary>
        /// Matches on the row Id, not on the partner user id.
        /// </summary>
        public void Update(int id, string emailAddress)
        {
            Id = id;
            EmailAddress = emailAddress;

            var sql = @"UPDATE [PartnerUserEmail] 
                         SET EmailAddress = @EmailAddress
                         WHERE Id = @Id";

            Update(sql);
        }

        #endregion

    }
}
