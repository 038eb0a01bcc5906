/*
 * Recovers a data key with AWS KMS: the Kms.Key secret holds the data key encrypted by KMS (hex),
 * which KMS decrypts with the account's access key, secret key and region.
 */
using System;
using System.IO;
using Amazon;
using Amazon.KeyManagementService;
using Amazon.KeyManagementService.Model;
using DalveVan.Extensions;

namespace DalveVan.Crypto
{
    public class KeyManagementHelpers : LastErrorBase
    {
        public static byte[] GetKmsKey(KeyManagement km)
        {
            if (km == null)
            {
                throw new ArgumentNullException("km");
            }

            using (var client = new AmazonKeyManagementServiceClient(km.MKmsAccessKey, km.MKmsSecretKey,
                       RegionEndpoint.GetBySystemName(km.MKmsRegionEndPoint)))
            {
                var request = new DecryptRequest { CiphertextBlob = new MemoryStream(km.MKmsKey.ToByte()) };
                return client.Decrypt(request).Plaintext.ToArray();
            }
        }
    }
}
