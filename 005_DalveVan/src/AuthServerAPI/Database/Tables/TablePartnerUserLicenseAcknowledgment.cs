/*
 * Maps the PartnerUserLicenseAcknowledgment table as one mutable record holding a partner user's
 * acknowledgment and expiry dates. Each public method sets the properties it uses and then runs
 * SQL through the base repository. The Set*Parameters overrides read those properties, so the
 * assignments must come first. Delete, Get and Update select rows by PartnerUserId, and Id is
 * filled only by Add and Get.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DalveVan.Extensions;

namespace DalveVan.AuthServerAPI.Database.tables
{
    public class TablePartnerUserLicenseAcknowledgment : PelreZaRepository
    {
        #region Read-Only Properties

        public DateTime AcknowledgeDate { get; private set; }
        public DateTime ExpiresDate { get; private set; }
        public Int32 Id { get; private set; }

        public Int32 PartnerUserId { get; private set; }

        #endregion

        /// <summary>
        /// Loads only the first row; when there is none, all four properties keep their previous
        /// values.
        /// </summary>
        protected override void ReadDataReader(SqlDataReader dataReader)
        {
            if (dataReader.Read() == false)
                return;

            Id = dataReader["Id"].ToInt32();
            PartnerUserId = dataReader["PartnerUserId"].ToInt32();
            AcknowledgeDate = dataReader["AcknowledgeDate"].ToDateTime();
            ExpiresDate = dataReader["ExpiresDate"].ToDateTime();
        }

        protected override void SetAddParameters(SqlCommand command)
        {
            // Output parameter that receives SCOPE_IDENTITY() from the INSERT in Add.
            command.AddParameterInt("Id", isOutput: true);
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
            command.AddAndSetParameterDateTime("AcknowledgeDate", AcknowledgeDate);
            command.AddAndSetParameterDateTime("ExpiresDate", ExpiresDate);
        }

        protected override void SetDeleteParameters(SqlCommand command)
        {
            // Deletion, like Update, keys on PartnerUserId, so it touches every row that user has.
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
        }

        protected override void SetSelectParameters(SqlCommand command)
        {
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
        }

        protected override void SetUpdateParameters(SqlCommand command)
        {
            command.AddAndSetParameterInt("PartnerUserId", PartnerUserId);
            command.AddAndSetParameterDateTime("AcknowledgeDate", AcknowledgeDate);
            command.AddAndSetParameterDateTime("ExpiresDate", ExpiresDate);
        }

        #region Public Methods

        /// <summary>
        /// Stores all three values first because SetAddParameters reads them, and the returned
        /// identity becomes Id. Example: Add(7, ack, ack.AddYears(1)) inserts one row for user 7
        /// and keeps its new Id.
        /// </summary>
        public void Add(int partnerUserId, DateTime AcknowledgmentDate, DateTime expiresDate)
        {
            PartnerUserId = partnerUserId;
            AcknowledgeDate = AcknowledgmentDate;
            ExpiresDate = expiresDate;
            var sql = @"INSERT INTO [PartnerUserLicenseAcknowledgment] (PartnerUserId
                                                                       , AcknowledgeDate
                                                                       , ExpiresDate) 
                        VALUES (@PartnerUserId
                              , @AcknowledgeDate
                              , @ExpiresDate) 
                        SET @Id = SCOPE_IDENTITY();";

            Id = Add(sql);
        }

        public void Delete(int partnerUserId)
        {
            PartnerUserId = partnerUserId;
            var sql = @"DELETE 
                         FROM [PartnerUserLicenseAcknowledgment] 
                         WHERE [PartnerUserId] = @PartnerUserId";

            Delete(sql);
        }

        /// <summary>
        /// Returns this same object, so repeated calls reuse and overwrite one instance. When a
        /// user has several rows, only the first is loaded.
        /// </summary>
        public TablePartnerUserLicenseAcknowledgment Get(int partnerUserId)
        {
            PartnerUserId = partnerUserId;
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@PartnerUserId", partnerUserId)
            };

            var sql = @"SELECT Id
                              , PartnerUserId
                              , AcknowledgeDate
                              , ExpiresDate 
                        FROM [PartnerUserLicenseAcknowledgment] 
                        WHERE PartnerUserId = @PartnerUserId";

            GetDataReader(sql, parameters.ToArray());

            return this;
        }

        /// <summary>
        /// Rewrites both dates on every row the user has; no row Id is involved.
        /// </summary>
        public void Update(int partnerUserId, DateTime AcknowledgmentDate, DateTime expiresDate)
        {
            PartnerUserId = partnerUserId;
            AcknowledgeDate = AcknowledgmentDate;
            ExpiresDate = expiresDate;

            var sql = @"UPDATE [PartnerUserLicenseAcknowledgment] 
                         SET AcknowledgeDate = @AcknowledgeDate
                           , ExpiresDate = @ExpiresDate 
                         WHERE PartnerUserId = @PartnerUserId";

            Update(sql);
        }

        public void UpdateExpiresDate(DateTime expiresDate)
        {
            ExpiresDate = expiresDate;

            var expiresDateSqlParameter = new SqlParameter("ExpiresDate", ExpiresDate);

            var sql = @"UPDATE [PartnerUserLicenseAcknowledgment] 
                         SET [ExpiresDate] = @ExpiresDate";

            ExecuteNonQuery(sql, expiresDateSqlParameter);
        }

        #endregion
    }
}
