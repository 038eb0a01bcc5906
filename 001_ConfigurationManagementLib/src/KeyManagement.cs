/*
 * Encrypts and decrypts bytes and strings through EncryptionTools AES calls, each fed the IV, salt
 * and password strings converted with ToByte plus a fixed hash name, iteration count and key size.
 * LocalEnc and LocalDec handle raw bytes, with LocalDec cutting the result to a length the caller
 * gives. The variable-data pair prefixes the plaintext with its length as five ASCII digits, so
 * any input up to 99999 bytes round-trips exactly. The string and Base64 methods only add UTF-8
 * and Base64 conversion around that pair.
 */
using System;
using System.Text;


namespace ConfigurationManagementLib;

public class KeyManagement
{
    /// <summary>
    /// Key size passed to every AES call; encryption and decryption must use the same value.
    /// </summary>
    private const int MKeySize = 256;
    private readonly EncryptionTools.PasswordDerivation _pdev;
    private KeyManagementResultCodeEnum _mResultCode;

    public enum KeyManagementProviderEnum
    {
        None = 0,
        SyleLioLocal = 1,
        SyleLio = 2,
        SafeNet = 3,
        FutureEx = 4,
        nCipher = 5,
        Townsend = 6,
        CloudHsm = 7,
        Kms = 8
    }

    private KeyManagementProviderEnum _keyProvider;
    private string _mErrorMsg = string.Empty;
    private string _mIv = string.Empty;
    public string MLocalKey = string.Empty;
    private string _mSaltValue = string.Empty;
    /// <summary>
    /// Iteration count passed with the password and salt on every call, so it too must match
    /// between encryption and decryption.
    /// </summary>
    private readonly int _passwordIterations = 95;

    public string MKmsAccessKey = string.Empty;
    public string MKmsSecretKey = string.Empty;
    public string MKmsRegionEndPoint = string.Empty;
    public string MKmsKey = string.Empty;

    public enum KeyManagementResultCodeEnum
    {
        Success = 0,
        NoKeySpecified = 9000,
        NoSerialSpecified = 9001,
        NotSupported = 9002
    }

    // Create the KeyManagement object.

    public KeyManagement(KeyManagementProviderEnum provider, string ih, string lh, string sh)
    {
        // ih becomes the IV, lh the password kept in MLocalKey and sh the salt; none of them is
        // checked or converted until an encrypt or decrypt call.
        _keyProvider = provider;
        try
        {
            _mIv = ih;
            MLocalKey = lh;
            _mSaltValue = sh;
        }
        catch (Exception)
        {
        }
    }


    public string ErrorMsg
    {
        get => _mErrorMsg;
        set => _mErrorMsg = value;
    }

    public KeyManagementResultCodeEnum ResultCode
    {
        get => _mResultCode;
        set => _mResultCode = value;
    }

    public KeyManagementProviderEnum KeyProvider
    {
        get => _keyProvider;
        set => _keyProvider = value;
    }

    public byte[] RemoteEnc(byte[] data)
    {
        throw new NotImplementedException(KeyProvider.ToString());
    }

    public byte[] LocalEnc(byte[] data)
    {
        // Encrypts the bytes as given, with no length prefix, so the output pairs with LocalDec
        // rather than LocalDecVariableData.
        var iv = _mIv.ToByte();
        var ss = _mSaltValue.ToByte();
        var ps = MLocalKey.ToByte();
        return EncryptionTools.EncryptAes(data, ps, ss, "SHA1",
            _passwordIterations, iv, MKeySize, _pdev);

    }

    public string RemoteDecVariableStringFromBase64(string base64Data)
    {
        var data = Convert.FromBase64String(base64Data);
        var decryptedStringData = RemoteDecVariableData(data);
        return new UTF8Encoding().GetString(decryptedStringData);
    }

    public string LocalDecVariableStringFromBase64(string base64Data)
    {
        var data = Convert.FromBase64String(base64Data);
        var decryptedStringData = LocalDecVariableData(data);
        return new UTF8Encoding().GetString(decryptedStringData);
    }

    public byte[] RemoteEncVariableStringData(string data)
    {
        var asciiString = new UTF8Encoding();
        var asciiData = asciiString.GetBytes(data);
        return RemoteEncVariableData(asciiData);
    }

    public byte[] LocalEncVariableStringData(string data)
    {
        var asciiString = new UTF8Encoding();
        var asciiData = asciiString.GetBytes(data);
        return LocalEncVariableData(asciiData);
    }

    public string RemoteEncVariableStringDataToBase64(string data)
    {
        var asciiString = new UTF8Encoding();
        var asciiData = asciiString.GetBytes(data);
        return Convert.ToBase64String(RemoteEncVariableData(asciiData));
    }

    public string LocalEncVariableStringDataToBase64(string data)
    {
        var asciiString = new UTF8Encoding();
        var asciiData = asciiString.GetBytes(data);
        return Convert.ToBase64String(LocalEncVariableData(asciiData));
    }

    public byte[] RemoteEncVariableData(byte[] data)
    {
        throw new NotImplementedException(KeyProvider.ToString());
    }

    public byte[] LocalEncVariableData(byte[] data)
    {
        if (data == null)
        {
            return null;
        }

        // D5 formatting holds at most 99999, so longer input returns null instead of producing a
        // prefix that would not fit in five digits.
        if (data.Length > 99999)
        {
            return null;
        }

        // Example: 12 bytes of data give the prefix "00012" and a 17-byte buffer, digits first and
        // data after, which is then encrypted as a whole.
        var strLength = $@"{data.Length:D5}";
        var strLengthData = new ASCIIEncoding().GetBytes(strLength);

        var dataWithLength = new byte[data.Length + 5];
        Array.Copy(strLengthData, 0, dataWithLength, 0, strLengthData.Length);
        Array.Copy(data, 0, dataWithLength, strLengthData.Length, data.Length);

        var iv = _mIv.ToByte();

        var ss = _mSaltValue.ToByte();

        var ps = MLocalKey.ToByte();

        return EncryptionTools.EncryptAes(dataWithLength, ps, ss, "SHA1",
            _passwordIterations, iv, MKeySize, _pdev);
    }

    public byte[] RemoteDecVariableData(byte[] data)
    {
        throw new NotImplementedException(KeyProvider.ToString());
    }

    public byte[] LocalDecVariableData(byte[] data)
    {
        var iv = _mIv.ToByte();

        var ss = _mSaltValue.ToByte();

        var ps = MLocalKey.ToByte();

        var dataWithLength = EncryptionTools.DecryptAes(data, ps, ss, "SHA1",
            _passwordIterations, iv, MKeySize, _pdev);
        // A plaintext shorter than five bytes cannot hold the prefix, so null is returned.
        if (dataWithLength.Length < 5)
        {
            return null;
        }

        var lengthData = new byte[5];
        Array.Copy(dataWithLength, 0, lengthData, 0, lengthData.Length);
        // The prefix gives how many bytes follow it; for "00012" the bytes at positions 5 through
        // 16 are returned and anything after them is dropped.
        var length = new UTF8Encoding().GetString(lengthData).ToInt32();

        var decryptedData = new byte[length];
        Array.Copy(dataWithLength, 5, decryptedData, 0, decryptedData.Length);
        return decryptedData;
    }

    public byte[] RemoteDec(byte[] data, int keylength = 20)
    {
        throw new NotImplementedException(KeyProvider.ToString());
    }

    public byte[] LocalDec(byte[] data, int keylength = 20)
    {
        var iv = _mIv.ToByte();

        var ss = _mSaltValue.ToByte();

        var ps = MLocalKey.ToByte();

        var decKey = EncryptionTools.DecryptAes(data, ps, ss, "SHA1",
            _passwordIterations, iv, MKeySize, _pdev);
        // The decrypted buffer is cut to its first keylength bytes, 20 unless given, so callers
        // pass the length of the value that was encrypted.
        var dec = new byte[keylength];
        Array.Copy(decKey, dec, keylength);
        return dec;
    }
}
