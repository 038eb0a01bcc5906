/*
 * Reads license acknowledgment rows joined to their partner user and partner, optionally narrowed
 * to one partner and to a user-name match, and returns them as view models. A caller builds a
 * Query with the partner id, the name text and a comparator, then passes it to Handler.Handle.
 * Handle assembles the SQL and its parameters and calls the base GetDataReader. The ReadDataReader
 * override turns each row into a view model in _viewModel, which Handle then returns.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DalveVan.Constants;
using DalveVan.Extensions;
using DalveVan.ViewModel.PartnerUser.LicenseAcknowledgment;

namespace DalveVan.AuthServerAPI.Database.Handlers.PartnerUser.LicenseAcknowledgment
{
    public class GetPartnerUserLicenseAcknowledgments
    {
        #region Argument Objects

        /// <summary>
        /// Fixed criteria for one lookup. PartnerUserName is ignored when the comparator is None.
        /// </summary>
        public class Query
        {
            public Query(int partnerId, string parterUserName, FilterComparatorType partnerUserNameFilterComparator)
            {
                PartnerId = partnerId;
                PartnerUserName = parterUserName;
                PartnerUserNameFilterComparator = partnerUserNameFilterComparator;
            }

            public int PartnerId { get; }
            public string PartnerUserName { get; }
            public FilterComparatorType PartnerUserNameFilterComparator { get; }
        }

        #endregion

        public class Handler : PelreZaReadOnlyRepository
        {
            /// <summary>
            /// Filled by ReadDataReader and returned as it stands by Handle.
            /// </summary>
            private readonly List<PartnerUserLicenseAcknowledgmentViewModel> _viewModel = new List<PartnerUserLicenseAcknowledgmentViewModel>();
            protected override void ReadDataReader(SqlDataReader dataReader)
            {
                while (dataReader.Read())
                {
                    // These column names must match the aliases in Handle's SELECT; renaming
                    // either side breaks the read.
                    var partnerName = (string)dataReader["PartnerName"].ToSqlString();
                    var partnerUserFullName = (string)dataReader["PartnerUserFullName"].ToSqlString();
                    var partnerUserLoginName = (string)dataReader["PartnerUserLoginName"].ToSqlString();
                    var acknowledgmentDate = (DateTime)dataReader["AcknowledgeDate"].ToSqlDateTime();
                    var expiresDate = (DateTime)dataReader["ExpiresDate"].ToSqlDateTime();


                    var viewModel = new PartnerUserLicenseAcknowledgmentViewModel(partnerName, partnerUserFullName,
                        partnerUserLoginName, acknowledgmentDate, expiresDate);
                    _viewModel.Add(viewModel);

                }
            }
            public IEnumerable<PartnerUserLicenseAcknowledgmentViewModel> Handle(Query query)
            {
                var userNameFilter = string.Empty;
                // Picks the name clause. Each variant tests first name, last name, login name and
                // the combined 'First Last', treating nulls as empty. Only this fixed text is
                // spliced into the SQL, and the typed name always travels as @PartnerUserName. For
                // None, or any comparator other than these three, the clause stays empty.
                if (query.PartnerUserNameFilterComparator == FilterComparatorType.BeginsWith)
                    userNameFilter = @"AND (ISNULL([partnerUser].[First Name], '') LIKE @PartnerUserName + '%'
                                                   OR ISNULL([partnerUser].[Last Name], '') LIKE @PartnerUserName + '%' 
                                                   OR [partnerUser].[Login Name] LIKE @PartnerUserName + '%'
                                                   OR ISNULL([partnerUser].[First Name], '') + ' ' + ISNULL([partnerUser].[Last Name], '') LIKE @PartnerUserName + '%')";
                // Contains puts % on both sides, so 'mit' matches last name 'Smith', which
                // BeginsWith would not.
                if (query.PartnerUserNameFilterComparator == FilterComparatorType.Contains)
                    userNameFilter = @"AND (ISNULL([partnerUser].[First Name], '') LIKE '%' + @PartnerUserName + '%' 
                                                   OR ISNULL([partnerUser].[Last Name], '') LIKE '%' + @PartnerUserName + '%'
                                                   OR [partnerUser].[Login Name] LIKE '%' + @PartnerUserName + '%'
                                                   OR ISNULL([partnerUser].[First Name], '') + ' ' + ISNULL([partnerUser].[Last Name], '') LIKE '%' + @PartnerUserName + '%')";
                // Is needs an exact match on one of the four forms; for example, 'Ana Diaz'
                // matches through the combined First + ' ' + Last test.
                if (query.PartnerUserNameFilterComparator == FilterComparatorType.Is)
                    userNameFilter = @"AND (ISNULL([partnerUser].[First Name], '') = @PartnerUserName 
                                                    OR ISNULL([partnerUser].[Last Name], '') = @PartnerUserName 
                                                    OR [partnerUser].[Login Name] = @PartnerUserName
                                                    OR ISNULL([partnerUser].[First Name], '') + ' ' + ISNULL([partnerUser].[Last Name], '') = @PartnerUserName)";

                // PartnerUserFullName is 'First Last' when both names exist, otherwise whichever
                // one is set, and the login name when both are null. @PartnerId = -1 returns rows
                // for every partner.
                var sql = @"SELECT [partner].[Partner Name] AS PartnerName
                                  , CASE WHEN ([partnerUser].[First Name] IS NOT NULL AND [partnerUser].[Last Name] IS NOT NULL)
		                            THEN [partnerUser].[First Name] + ' ' + [partnerUser].[Last Name]
		                            ELSE ISNULL(COALESCE([partnerUser].[First Name], [partnerUser].[Last Name]), [partnerUser].[Login Name])
		                            END AS [PartnerUserFullName]
                                  , [partnerUser].[Login Name] AS PartnerUserLoginName
                                  , [partnerUserLicenseAcknowledgment].[AcknowledgeDate]
                                  , [partnerUserLicenseAcknowledgment].[ExpiresDate]
                             FROM [PartnerUserLicenseAcknowledgment] [partnerUserLicenseAcknowledgment]
                             JOIN [PartnerUser] [partnerUser] ON [partnerUser].[Id] = [partnerUserLicenseAcknowledgment].[PartnerUserId]
                             JOIN [Partner] [partner] ON [partner].[Id]= [partnerUser].[Partner Id]
                             WHERE (@PartnerId = -1 OR [partner].[Id] = @PartnerId)
                                   " + userNameFilter + @"
                            ";
                var parameters = new List<SqlParameter>()
                {
                    new SqlParameter("@PartnerId", query.PartnerId)
                };

                // The parameter is added for every comparator except None, so it is present
                // whenever one of the clauses above references it.
                if (query.PartnerUserNameFilterComparator != FilterComparatorType.None)
                    parameters.Add(new SqlParameter("@PartnerUserName", query.PartnerUserName));

                GetDataReader(sql, parameters.ToArray());

                return _viewModel;
            }
        }
    }
}
