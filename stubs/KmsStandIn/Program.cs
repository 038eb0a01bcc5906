// KmsStandIn: a stand-in, used for tests and tries, for the one AWS KMS call 005 makes (KeyManagementHelpers.GetKmsKey:
// TrentService.Decrypt). It is NOT part of the product. Plain HTTP on 127.0.0.1, AWS JSON 1.1 protocol; point the AWS
// SDK at it with AWS_ENDPOINT_URL_KMS=http://127.0.0.1:PORT (or AWS_ENDPOINT_URL).
//
// POST / with "X-Amz-Target: TrentService.Decrypt" and {"CiphertextBlob": base64}: the blob is
//   nonce (12 bytes) | AES-256-GCM ciphertext | tag (16 bytes) under the master key, with the key id as associated data;
//   answers {"KeyId", "Plaintext": base64, "EncryptionAlgorithm": "SYMMETRIC_DEFAULT"}. A blob that does not open gets
//   400 InvalidCiphertextException; a request signed with another access key id 400 UnrecognizedClientException;
//   any other target 400 UnknownOperationException. The SigV4 signature itself is not checked.
//
// Settings (command line wins over environment):
//   --port N          / STANDIN_KMS_PORT        (default 15090)
//   --master-key HEX  / STANDIN_KMS_MASTER_KEY  32-byte AES key as 64 hex digits (default 000102…1F)
//   --key-id ID       / STANDIN_KMS_KEY_ID      (default alias/standin)
//   --access-key ID   / STANDIN_KMS_ACCESS_KEY  (default AKIASTANDIN)
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace KmsStandIn;

static class Program
{
    static byte[] MasterKey;
    static string KeyId, AccessKey;

    static string Setting(string[] args, string name, string env, string def)
    {
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        return Environment.GetEnvironmentVariable(env) ?? def;
    }

    static void Main(string[] args)
    {
        int port = int.Parse(Setting(args, "port", "STANDIN_KMS_PORT", "15090"));
        MasterKey = Convert.FromHexString(Setting(args, "master-key", "STANDIN_KMS_MASTER_KEY", "000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1F"));
        KeyId = Setting(args, "key-id", "STANDIN_KMS_KEY_ID", "alias/standin");
        AccessKey = Setting(args, "access-key", "STANDIN_KMS_ACCESS_KEY", "AKIASTANDIN");
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"KmsStandIn listening on http://127.0.0.1:{port}/ (TrentService.Decrypt, key {KeyId})");
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    static void Serve(HttpListenerContext ctx)
    {
        string body;
        using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        JsonObject answer;
        int status = 400;
        if (ctx.Request.Headers["X-Amz-Target"] != "TrentService.Decrypt")
            answer = Error("UnknownOperationException", "only TrentService.Decrypt is served");
        else if (!(ctx.Request.Headers["Authorization"] ?? "").Contains("Credential=" + AccessKey + "/"))
            answer = Error("UnrecognizedClientException", "The security token included in the request is invalid.");
        else
        {
            try
            {
                var blob = Convert.FromBase64String(JsonNode.Parse(body)["CiphertextBlob"].ToString());
                var plain = new byte[blob.Length - 28];
                using (var gcm = new AesGcm(MasterKey, 16))
                    gcm.Decrypt(blob[..12], blob[12..^16], blob[^16..], plain, Encoding.UTF8.GetBytes(KeyId));
                answer = new JsonObject { ["KeyId"] = KeyId, ["Plaintext"] = Convert.ToBase64String(plain), ["EncryptionAlgorithm"] = "SYMMETRIC_DEFAULT" };
                status = 200;
            }
            catch (Exception e) when (e is CryptographicException or FormatException or ArgumentException or OverflowException or NullReferenceException or System.Text.Json.JsonException)
            {
                answer = Error("InvalidCiphertextException", "The ciphertext does not open under the master key.");
            }
        }
        Console.WriteLine($"{ctx.Request.Headers["X-Amz-Target"]} -> {status}");
        var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/x-amz-json-1.1";
        ctx.Response.AddHeader("x-amzn-RequestId", Guid.NewGuid().ToString());
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    static JsonObject Error(string type, string message) => new() { ["__type"] = type, ["message"] = message };
}
