/*
 * Wraps the partner-user SSO activation record in calls that catch every exception, write a
 * database-error message into SLastError and return null or false instead of throwing. A session
 * is created by loading the user's record by partner id and partner-user id, giving it a new
 * random token, token type and expiry, and saving it. The Find methods then locate a record by
 * token, SSO name or unique identifier. Renewal reloads the record and moves only the expiry
 * forward. Insert and the general update save a record the caller built, and callers tell "not
 * found" from "failed" by checking SLastError after a null result.
 */
using DalveVan.Enums;
using DalveVan.Extensions;
using System;

namespace DalveVan.Database
{
    public class InterfacePartnerUserSsoActivation : LastErrorBase
    {
        public TablePartnerUserSSOActivation CreateSecureSsoSession(Connection conn, int partnerid, int partnerUserId,
                                                                    short durationMinutes, SecureSSOSessionTokenTypeEnum tokenType,
                                                                    string sessionMobileIp = null)
        {
            PerformHouseKeeping();

            TablePartnerUserSSOActivation pus = null;

            try
            {
                pus = GetPartnerUseSsoActivationByPartnerUserId(conn, partnerid, partnerUserId);

                // When this user has no record, null is returned and this method sets no error of
                // its own; if the lookup itself failed, it has already set SLastError.
                if (pus != null)
                {
                    // Expiry uses local clock time, so with durationMinutes 20 at 10:00 the token
                    // expires at 10:20, and a negative duration gives a time already past.
                    DateTime sessionTokenExpiration = DateTime.Now.AddMinutes(durationMinutes);

                    // A null or empty IP leaves any stored client address unchanged.
                    if (!sessionMobileIp.IsNullOrEmpty())
                    {
                        pus.ProvisionClientIpAddress = sessionMobileIp;
                    }
                    // Each call replaces the stored token, type and expiry together, and the
                    // single Update that follows writes all of them.
                    pus.SSOMobileSessionToken = Crypto.RandomNumbers.GenPrintableRandomValue(30).ToBase64();
                    pus.SessionTokenType = (short)tokenType;
                    pus.SessionTokenExpiration = sessionTokenExpiration;
                    pus.Update(conn);
                }
            }
            catch (Exception ex)
            {
                // If Update throws, null is returned, because the new token was never saved.
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.CreateSecureSsoSession()] " + ex.Message;
                pus = null;
            }

            return pus;
        }

        public TablePartnerUserSSOActivation FindAccountByMobileSessionToken(Connection conn, string sessionMobileToken, string sessionMobileIp = null)
        {
            // Null comes back both when no row matches and when the query throws, and only the
            // second case sets SLastError. The optional IP is passed to the select along with the
            // token.
            TablePartnerUserSSOActivation pus = new TablePartnerUserSSOActivation();

            try
            {
                if (!pus.SelectBySessionToken(conn, sessionMobileToken, sessionMobileIp))
                {
                    pus = null;
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.FindAccountByMobileSessionToken()] " + ex.Message;
                pus = null;
            }

            return pus;

        }

        public TablePartnerUserSSOActivation FindAccountBySsoName(Connection conn, int partnerId, string ssoName)
        {
            TablePartnerUserSSOActivation pus = new TablePartnerUserSSOActivation();

            try
            {
                if (!pus.SelectBySsoName(conn, partnerId, ssoName))
                {
                    pus = null;
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.FindAccountBySsoName()] " + ex.Message;
                pus = null;
            }

            return pus;
        }

        public TablePartnerUserSSOActivation FindAccountByUniqueIdentifier(Connection conn, string uniqueIdentifier)
        {
            TablePartnerUserSSOActivation pus = new TablePartnerUserSSOActivation();

            try
            {
                if (!pus.SelectByUniqueIdentifier(conn, uniqueIdentifier))
                {
                    pus = null;
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.FindAccountByUniqueIdentifier()] " + ex.Message;
                pus = null;
            }

            return pus;
        }

		/// <summary>
		/// CreateSecureSsoSession and RenewSecureSsoSession both call this, so an error message
		/// recorded here is the one those callers surface.
		/// </summary>
		public TablePartnerUserSSOActivation GetPartnerUseSsoActivationByPartnerUserId(Connection conn, int partnerId, int partnerUserId)
        {
			PerformHouseKeeping();

			TablePartnerUserSSOActivation pus = new TablePartnerUserSSOActivation();

            try
            {
				pus.PartnerUserId = partnerUserId;
				pus.PartnerId = partnerId;
				// The select gets no key arguments, so the ids are set on the new instance before
				// it runs.
				if (!pus.SelectByPartnerUserId(conn, null))
                {
                    pus = null;
                }
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.GetPartnerUseSsoActivationByPartnerUserId()] " + ex.Message;
                pus = null;
            }

            return pus;
        }

		public bool InsertPartnerUserSsoActivation(Connection conn, TablePartnerUserSSOActivation partnerUserSsoActivation)
        {
            PerformHouseKeeping();

            // A missing UniqueId is generated here and written onto the caller's object, which
            // keeps that id even if Add then fails.
            if (partnerUserSsoActivation.UniqueId.IsNullOrEmpty())
            {
                partnerUserSsoActivation.UniqueId = Util.GenerateUniqueIdentifier();
            }

            try
            { 
                partnerUserSsoActivation.Add(conn);
            }
            catch (Exception ex)
            {
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.InsertPartnerUserSsoActivation()] " + ex.Message;
                return false;
            }

            return true;
        }

		public bool RenewSecureSsoSession(Connection conn, TablePartnerUserSSOActivation partnerUserSsoActivation, short durationMinutes)
        {
			PerformHouseKeeping();

			try
            {
				// Reloading by the given keys means only the new expiry is saved, and other
				// unsaved changes on the passed object are not written. Because the parameter is
				// reassigned, the caller's object does not receive the new expiry either.
				partnerUserSsoActivation = GetPartnerUseSsoActivationByPartnerUserId(conn, partnerUserSsoActivation.PartnerId, partnerUserSsoActivation.PartnerUserId);
				// A missing record still returns true; a failed lookup or an exception gives false.
				if (partnerUserSsoActivation == null && !SLastError.IsNullOrEmpty())
				{
					return false;
				}
				if (partnerUserSsoActivation != null)
				{
					DateTime sessionTokenExpiration = DateTime.Now;
					sessionTokenExpiration = sessionTokenExpiration.AddMinutes(durationMinutes);

					partnerUserSsoActivation.SessionTokenExpiration = sessionTokenExpiration;
					partnerUserSsoActivation.Update(conn);
				}
			}
			catch (Exception ex)
			{
                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.RenewSecureSsoSession()] " + ex.Message;
                return false;
            }

			return true;
		}

		public bool UpdatePartnerUserSSoActivation(Connection conn, TablePartnerUserSSOActivation partnerUserSsoActivation)
        {
            PerformHouseKeeping();

            try
            {
				// Unlike the other methods here, this update runs inside an explicit transaction
				// on the connection, which is rolled back if Update or the commit throws.
				conn.SqlTransactionRequest(TransactionTypeEnum.BeginTrans);

				partnerUserSsoActivation.Update(conn);

                conn.SqlTransactionRequest(TransactionTypeEnum.CommitTrans);
            }
            catch (Exception ex)
            {
                conn.SqlTransactionRequest(TransactionTypeEnum.RollbackTrans);

                SLastError = GetSystemMessage("GEN_DATABASE_ERROR") + " [interfacePartnerUserSSOActivation.UpdatePartnerUserSSoActivation()] " + ex.Message;
                return false;
            }

            return true;
        }
    }
}
