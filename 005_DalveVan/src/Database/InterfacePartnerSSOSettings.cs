/*
 * Builds the initial SSO settings for a partner, and reads or updates stored settings.
 * GetDefaultSettings needs no connection. It creates a self-signed SAML2 certificate protected by
 * a generated password and stores the full PFX and its public part as base64. It then stores the
 * password in a form chosen by the key management provider. Its result is not written to the
 * database here. Lookups return null and the update returns false on failure, recording the
 * message in SLastError.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using DalveVan.Crypto;
using DalveVan.Enums;
using DalveVan.Saml2Util;

namespace DalveVan.Database;

public class InterfacePartnerSsoSettings : LastErrorBase
{
    public TablePartnerSSOSettings GetDefaultSettings(KeyManagement keyManagement, string domainName)
    {
        // New settings start with single factor, SSO and password change all turned off (0) and no
        // single-factor engine.
        var partnerSsoSettings = new TablePartnerSSOSettings
        {
            AllowSingleFactor = 0,
            AllowSSO = 0,
            AllowChangePassword = 0,
            SingleFactorAuthEngine = (int)SingleFactorAuthEngineEnum.NA
        };

        var strBestPassword = Util.GenerateStrongPassword(20, false);
        var trace = "";

        try
        {
            var base64EncodedPfxBcCert =
                Helper.BuildSelfSignedServerSaml2Pfx(domainName, "www.pelreza.com", null, strBestPassword, 2, out trace);

            // A null result means certificate creation failed; trace carries the builder's
            // diagnostics into SLastError.
            if (base64EncodedPfxBcCert == null)
            {
                SLastError =
                    $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfacePartnerSsoSettings.GetDefaultSettings()] Could not create certificate. bytesPfxCert == null trace={trace})";
                return null;
            }

            // Despite its name, the variable holds raw PFX bytes, which are loaded with the same
            // password used to build them.
            using var certificate = new X509Certificate2(base64EncodedPfxBcCert, strBestPassword);
            // Exporting as Cert keeps only the public certificate without the private key, so
            // SSOCertPublic holds the public part while SSOCert keeps the full PFX.
            var certPublicData = certificate.Export(X509ContentType.Cert);
            partnerSsoSettings.SSOCertPublic = Convert.ToBase64String(certPublicData);
            partnerSsoSettings.SSOCert = Convert.ToBase64String(base64EncodedPfxBcCert);

            // The password goes into SSOPassword according to the provider: it is locally
            // encrypted, kept as is for None, or encrypted through the remote provider for the
            // listed key stores. An unlisted provider throws, which the catch below turns into a
            // null result.
            switch (keyManagement.KeyProvider)
            {
                case KeyManagementProviderEnum.SyleLioLocal:
                    partnerSsoSettings.SSOPassword = keyManagement.LocalEncVariableStringDataToBase64(strBestPassword);
                    break;

                case KeyManagementProviderEnum.None:
                    partnerSsoSettings.SSOPassword = strBestPassword;
                    break;

                case KeyManagementProviderEnum.SyleLio:
                case KeyManagementProviderEnum.SafeNet:
                case KeyManagementProviderEnum.FutureEx:
                case KeyManagementProviderEnum.nCipher:
                case KeyManagementProviderEnum.Townsend:
                case KeyManagementProviderEnum.CloudHsm:
                case KeyManagementProviderEnum.Kms:
                    var bestPassword = keyManagement.RemoteEncVariableStringDataToBase64(strBestPassword);
                    partnerSsoSettings.SSOPassword = bestPassword;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception ex)
        {
            SLastError = $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfacePartnerSsoSettings.GetDefaultSettings()] {ex.Message}";
            return null;
        }

        return partnerSsoSettings;
    }

    public TablePartnerSSOSettings GetPartnerSsoSettings(Connection conn,
        int partnerSsoSettingsId)
    {
        PerformHouseKeeping();

        // Id is set before Select because the query uses the @Id placeholder instead of embedding
        // the value.
        var table = new TablePartnerSSOSettings { Id = partnerSsoSettingsId };

        try
        {
            if (table.Select(conn, "SELECT * FROM PartnerSSOSettings WHERE [Id] = @Id") == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfacePartnerSsoSettings.GetPartnerSsoSettings()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public TablePartnerSSOSettings GetPartnerSsoSettingsByPartnerId(Connection conn,
        int partnerId)
    {
        PerformHouseKeeping();

        var table = new TablePartnerSSOSettings();

        try
        {
            if (table.SelectByPartnerId(conn, partnerId) == false)
            {
                table = null;
            }
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfacePartnerSsoSettings.GetPartnerSsoSettingsByPartnerId()] {ex.Message}";

            table = null;
        }

        return table;
    }

    public bool UpdatePartnerSsoSettings(Connection conn, TablePartnerSSOSettings partnerSsoSettings)
    {
        PerformHouseKeeping();

        try
        {
            partnerSsoSettings.Update(conn);
        }
        catch (Exception ex)
        {
            SLastError =
                $"{GetSystemMessage("GEN_DATABASE_ERROR")} [InterfacePartnerSsoSettings.UpdatePartnerSsoSettings()] {ex.Message}";

            return false;
        }

        return true;
    }
}
