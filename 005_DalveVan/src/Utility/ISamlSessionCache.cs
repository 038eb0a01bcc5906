/*
 * Tracks SAML request IDs and sessions keyed by session index; per-user lookup, per-user removal
 * and ForceCleanup report their results as lists or int counts.
 */
using System.Collections.Generic;


namespace DalveVan.Utility
{
    public interface ISamlSessionCache
    {
        bool TryAddRequestId(string requestId);

        bool ContainsRequestId(string requestId);

        bool AddSession(SamlSessionInfo sessionInfo);

        SamlSessionInfo GetSession(string sessionIndex);

        bool RemoveSession(string sessionIndex);

        List<SamlSessionInfo> GetSessionsByUser(string userId);

        int RemoveSessionsByUser(string userId);

        int ForceCleanup();
    }
}
