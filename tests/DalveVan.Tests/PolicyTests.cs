using System.Collections.Generic;
using System.Data;
using DalveVan.Database;
using DalveVan.Enums;
using DalveVan.Policies;
using DalveVan.Policies.Interfaces;
using Xunit;

namespace DalveVan.Tests
{
    public class PolicyTests
    {
        private class GivenPolicies : IPolicyDataProvider
        {
            public readonly Dictionary<int, TablePartnerSSOAppsPolicies> Policies = new Dictionary<int, TablePartnerSSOAppsPolicies>();
            public int[] Assigned = new int[0];

            public DataSet GetPartnerSsoUserAppsByPartnerIdByPartnerUseridByAppId(Connection conn, int partnerId, int partnerUserId, int ssoAppId)
            {
                if (Assigned == null) return null;
                var table = new DataTable();
                table.Columns.Add("PolicyId", typeof(int));
                foreach (var id in Assigned) table.Rows.Add(id);
                var set = new DataSet();
                set.Tables.Add(table);
                return set;
            }

            public TablePartnerSSOAppsPolicies GetPartnerSsoAppsPolicies(Connection conn, int policyId) =>
                Policies.TryGetValue(policyId, out var p) ? p : null;
        }

        private static bool Decide(GivenPolicies data, string ip, out PolicyDecisionResult result)
        {
            var decision = new FederationPolicyDecision(new Connection(), new TablePartnerUser { PartnerId = 1, Id = 2, LoginName = "ann" }, 5, ip,
                policyDataProvider: data);
            var allowed = decision.Evaluate(FederationInitiator.SP);
            result = decision.Result;
            return allowed;
        }

        private static GivenPolicies TwoPolicies()
        {
            var data = new GivenPolicies { Assigned = new[] { 1, 2 } };
            data.Policies[1] = new TablePartnerSSOAppsPolicies { AppPolicyName = "office", IPWhiteListPrefix = "10.1.0.0/16", PartnerUserIdentityType = (short)PolicyViolationEnforcementEnum.Enforce };
            data.Policies[2] = new TablePartnerSSOAppsPolicies { AppPolicyName = "vpn", IPWhiteListPrefix = "172.16.0.0/12", PartnerUserIdentityType = (short)PolicyViolationEnforcementEnum.Log };
            return data;
        }

        [Fact]
        public void FederationPolicyAllowsWhenAnyAssignedPolicyPasses()
        {
            Assert.True(Decide(TwoPolicies(), "10.1.2.3", out var result));
            Assert.Equal(1, result.Summary.ValidPolicies);
            Assert.Equal(1, result.Summary.LoggedPolicies);
            Assert.Equal("Log", result.PolicyAnalysis[1].EnforcementRuleText);
            Assert.Contains("\"AccessAllowed\":true", result.ToJson());
        }

        [Fact]
        public void FailedPoliciesDenyOnlyWhenOneIsEnforced()
        {
            var data = TwoPolicies();
            Assert.False(Decide(data, "192.168.0.1", out var result));
            Assert.Equal(1, result.Summary.EnforcedPolicies);
            Assert.False(result.PolicyAnalysis[0].ValidIpPolicy);

            data.Assigned = new[] { 2 };
            Assert.True(Decide(data, "192.168.0.1", out result));
            data.Policies[2].PartnerUserIdentityType = null;
            Assert.True(Decide(data, "192.168.0.1", out _));

            data.Assigned = new[] { 9 };
            Assert.False(Decide(data, "10.1.2.3", out _));
        }

        [Fact]
        public void AssignmentRowsDecideBeforeAnyPolicy()
        {
            var data = TwoPolicies();
            data.Assigned = null;
            Assert.False(Decide(data, "10.1.2.3", out var result));
            Assert.Empty(result.PolicyAnalysis);
            data.Assigned = new int[0];
            Assert.True(Decide(data, "192.168.0.1", out _));
        }

        [Fact]
        public void AccessTimesBlockDaysAndWrapMidnight()
        {
            var data = TwoPolicies();
            data.Assigned = new[] { 1 };
            var p = data.Policies[1];
            p.MondayAccessType = p.TuesdayAccessType = p.WednesdayAccessType = p.ThursdayAccessType =
                p.FridayAccessType = p.SaturdayAccessType = p.SundayAccessType = 1;
            Assert.False(Decide(data, "10.1.2.3", out var result));
            Assert.False(result.PolicyAnalysis[0].ValidTimePolicy);

            Assert.True(FederationPolicyDecision.IsTimeWithinRange("22:00", "02:00", 1, 59));
            Assert.False(FederationPolicyDecision.IsTimeWithinRange("22:00", "02:00", 2, 1));
            Assert.True(FederationPolicyDecision.IsTimeWithinRange("09:00", "17:30", 17, 30));
            Assert.False(FederationPolicyDecision.IsTimeWithinRange("9", "17:30", 12, 0));
            Assert.True(FederationPolicyDecision.IsTimeWithinRange("", "17:30", 23, 0));
        }
    }
}
