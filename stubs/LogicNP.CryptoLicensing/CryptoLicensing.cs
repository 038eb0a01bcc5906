// Stand-in for LogicNP CryptoLicensing, which no package registry serves. It holds only the members
// 005 calls. It holds no signing or validation key, so it validates nothing: every licence it is
// given is refused (Status is never Valid), and the generator produces no licence codes.
using System;
using System.Collections;
using System.IO;

namespace LogicNP.CryptoLicensing
{
    public enum LicenseStatus
    {
        Valid = 0,
        NotValidated = 1,
        SignatureInvalid = 2,
        DateExpiration = 4
    }

    public enum LicenseStorageMode
    {
        None = 0,
        ToFile = 1
    }

    [Flags]
    public enum LicenseFeatures
    {
        Feature1 = 1,
        Feature2 = 2,
        Feature3 = 4,
        Feature4 = 8,
        SpecificFeature1 = Feature1,
        SpecificFeature2 = Feature2,
        SpecificFeature4 = Feature4
    }

    public class CryptoLicense : IDisposable
    {
        private readonly LicenseStorageMode _mode;
        private readonly string _path;
        private string _code;

        public CryptoLicense()
        {
        }

        public CryptoLicense(string licenseCode, string validationKey)
        {
            _code = licenseCode;
            Status = LicenseStatus.SignatureInvalid;
        }

        public CryptoLicense(LicenseStorageMode mode, string path, string validationKey)
        {
            _mode = mode;
            _path = path;
        }

        public LicenseStatus Status { get; private set; } = LicenseStatus.NotValidated;
        public bool HasDateExpires => false;
        public DateTime DateExpires { get; set; }
        public bool HasNumberOfUsers => false;
        public short NumberOfUsers { get; set; }
        public short MaxUsageDays { get; set; }
        public short CurrentUsageDays => 0;
        public bool HasUserData => false;
        public string UserData { get; set; }

        /// <summary>Reads the licence code from the file; the code read is refused like any other.</summary>
        public bool Load()
        {
            if (_mode != LicenseStorageMode.ToFile || !File.Exists(_path))
                return false;
            _code = File.ReadAllText(_path);
            Status = LicenseStatus.SignatureInvalid;
            return true;
        }

        public bool IsFeaturePresent(LicenseFeatures feature, bool checkAll) => false;
        public bool IsEvaluationLicense() => false;
        public bool IsEvaluationExpired() => false;

        public void Dispose()
        {
        }
    }

    public class CryptoLicenseGenerator : CryptoLicense
    {
        public CryptoLicenseGenerator(string projectPath)
        {
        }

        public int CodesToGenerate { get; set; }
        public string[] LicenseCodes { get; private set; } = new string[0];

        public void SetLicenseCode(string code)
        {
        }

        public void SetFeaturesEx(BitArray features)
        {
        }

        /// <summary>Holds no signing key, so no code is produced.</summary>
        public void Generate()
        {
            LicenseCodes = new string[0];
        }
    }
}
