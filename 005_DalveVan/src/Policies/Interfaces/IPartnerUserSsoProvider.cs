/*
 * Returns, as a DataSet, SSO app rows for one partner, user and app.
 */
using System.Data;
using DalveVan.Database;


namespace DalveVan.Policies.Interfaces
{
    public interface IPartnerUserSsoProvider
    {
        DataSet GetPartnerSsoUserAppsByPartnerIdByPartnerUseridByAppId(Connection conn, int partnerId, int partnerUserId, int ssoAppId);
    }
}
