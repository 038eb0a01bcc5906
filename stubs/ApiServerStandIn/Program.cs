// ApiServerStandIn: a stand-in, used for tests and tries, for the two HTTP servers that 005 posts JSON to.
// It is NOT part of the product. Plain HTTP on 127.0.0.1; every request is kept and listed by GET /received.
//
// The API server (005's ApiServer.InternalBaseURL = http://127.0.0.1:PORT/):
//   POST api/fido/v2/assertion/options, body an AssertionOptionsRequest ({"FidoType": "Fido2Push"}, and
//   optionally "username", "userVerification", "timeout"), authorised either by
//     "Authorization: Bearer <SSO mobile session token>"  (006 RestJsonClient.SendApiServerRequest) or
//     "Authorization: Basic base64(<api key id>:<api key>)" (006 RestJsonClient.SendLegacyMfaServerRequest).
//   Answers an AssertionOptionsResponse: a fresh random 32-byte challenge, the timeout, the rpId, the one credential
//   the stand-in holds for the user (its id: SHA-256 of "rpId/user"; the user is the request's "username" or else the
//   caller: the session token or the api key id), the userVerification, and "status": "ok". A wrong or missing
//   credential gets 401, a request without a FIDO type 400, both with "status": "failed" and an "errorMessage".
//
// The push relay (005's Server.PushServerEndPoint = http://127.0.0.1:PORT/push): POST a SendPushMessage
//   {"type": "send_push_message", "fcmRegistrationTokenList": [..], "apnsDeviceTokenList": [..],
//    "payload": {"pushRequest": {"type": "tap_auth_push_request" | "tap_auth_push_update", ...}}}
//   (005 sends no credential here). Answers a SendPushMessageResponse {"type": "SEND_PUSH_MESSAGE", "errorCode",
//   "errorMessage", "pushTokenStatusList": [{"token", "platform": "apns"|"fcm", "status"}]}: a token is "Sent" when
//   it has the platform's form (APNs: 64 hex digits; FCM: letters, digits, '_', '-', ':'), else "InvalidToken".
//   A tap_auth_push_request gets the defaults SendPushMessagePayload gives it (timeoutSeconds 60, createdTimestamp
//   now, expiresTimestamp = created + timeout) and is not sent once expired. errorCode 0: sent to at least one token;
//   1: not a send_push_message with a push request; 2: no tokens; 3: push request expired; 4: no token accepted.
//
// Settings (command line wins over environment):
//   --port N      / STANDIN_API_PORT    (default 15080)
//   --bearer LIST / STANDIN_API_BEARER  comma-separated session tokens to accept (default empty: any non-empty token,
//                                       since 005 makes a fresh random one per push)
//   --key-id ID   / STANDIN_API_KEY_ID  (default standin-key-id)
//   --key KEY     / STANDIN_API_KEY     (default StandIn#Key1)
//   --rp-id ID    / STANDIN_API_RPID    (default localhost)
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ApiServerStandIn;

static class Program
{
    static string[] Bearers;
    static string KeyId, Key, RpId;
    static readonly JsonArray Received = new();
    static readonly JsonNodeOptions CaseInsensitive = new() { PropertyNameCaseInsensitive = true };

    static string Setting(string[] args, string name, string env, string def)
    {
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        var v = Environment.GetEnvironmentVariable(env);
        return v ?? def;
    }

    static void Main(string[] args)
    {
        int port = int.Parse(Setting(args, "port", "STANDIN_API_PORT", "15080"));
        Bearers = Setting(args, "bearer", "STANDIN_API_BEARER", "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        KeyId = Setting(args, "key-id", "STANDIN_API_KEY_ID", "standin-key-id");
        Key = Setting(args, "key", "STANDIN_API_KEY", "StandIn#Key1");
        RpId = Setting(args, "rp-id", "STANDIN_API_RPID", "localhost");
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"ApiServerStandIn listening on http://127.0.0.1:{port}/ (assertion options: api/fido/v2/assertion/options, push relay: push, kept requests: GET received)");
        while (true)
        {
            var ctx = listener.GetContext();
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    static void Serve(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath.Trim('/'), auth = ctx.Request.Headers["Authorization"], body;
        using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        int status = 200;
        JsonNode answer;
        string user = null;
        try
        {
            if (ctx.Request.HttpMethod == "GET" && path == "received")
                lock (Received) answer = Received.DeepClone();
            else if (ctx.Request.HttpMethod != "POST")
                (status, answer) = (405, Failed("only POST"));
            else if (path == "api/fido/v2/assertion/options")
                (status, answer) = AssertionOptions(auth, Parse(body), out user);
            else if (path == "push" || path.StartsWith("push/"))
                (status, answer) = PushRelay(Parse(body));
            else
                (status, answer) = (404, Failed("no such endpoint: " + path));
        }
        catch (Exception e) when (e is System.Text.Json.JsonException || e is InvalidOperationException || e is FormatException)
        {
            (status, answer) = (400, path.StartsWith("push") ? PushError(1, "bad request: " + e.Message, new JsonArray()) : Failed("bad request: " + e.Message));
        }
        if (path != "received")
        {
            JsonNode request;
            try { request = Parse(body); } catch (Exception) { request = body; }
            lock (Received)
                Received.Add(new JsonObject
                {
                    ["at"] = DateTime.UtcNow.ToString("o"), ["method"] = ctx.Request.HttpMethod, ["path"] = path,
                    ["authorization"] = auth, ["user"] = user, ["status"] = status, ["request"] = request, ["response"] = answer?.DeepClone()
                });
            Console.WriteLine($"{ctx.Request.HttpMethod} /{path} -> {status}");
        }
        var bytes = Encoding.UTF8.GetBytes(answer?.ToJsonString() ?? "null");
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        if (status == 401) ctx.Response.AddHeader("WWW-Authenticate", "Bearer, Basic realm=\"api\"");
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    static JsonNode Parse(string body) => JsonNode.Parse(body, CaseInsensitive) ?? throw new FormatException("empty JSON");

    static JsonObject Failed(string message) => new() { ["status"] = "failed", ["errorMessage"] = message };

    static string Text(JsonNode node, string name) => node is JsonObject o && o[name] is JsonValue v ? v.ToString() : null;

    // The caller, from the Authorization header: the session token (bearer) or the api key id (basic); null when refused.
    static string Caller(string auth)
    {
        if (auth == null) return null;
        int sp = auth.IndexOf(' ');
        string scheme = sp < 0 ? auth : auth[..sp], value = sp < 0 ? "" : auth[(sp + 1)..].Trim();
        if (scheme.Equals("Bearer", StringComparison.OrdinalIgnoreCase))
            return value.Length > 0 && (Bearers.Length == 0 || Bearers.Contains(value)) ? value : null;
        if (!scheme.Equals("Basic", StringComparison.OrdinalIgnoreCase)) return null;
        string pair;
        try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(value)); } catch (FormatException) { return null; }
        return pair == KeyId + ":" + Key ? KeyId : null;
    }

    static (int, JsonNode) AssertionOptions(string auth, JsonNode request, out string user)
    {
        user = Caller(auth);
        if (user == null) return (401, Failed(auth == null ? "no credentials" : "credentials refused"));
        string fidoType = Text(request, "fidoType");
        if (string.IsNullOrWhiteSpace(fidoType)) return (400, Failed("fidoType missing"));
        user = Text(request, "username") ?? user;
        var timeout = ulong.TryParse(Text(request, "timeout"), out var t) && t > 0 ? t : 60000UL;
        return (200, new JsonObject
        {
            ["challenge"] = Base64Url(RandomNumberGenerator.GetBytes(32)),
            ["timeout"] = timeout,
            ["rpId"] = RpId,
            ["allowCredentials"] = new JsonArray(new JsonObject
            {
                ["type"] = "public-key",
                ["id"] = Base64Url(SHA256.HashData(Encoding.UTF8.GetBytes(RpId + "/" + user)))
            }),
            ["userVerification"] = Text(request, "userVerification") ?? "preferred",
            ["status"] = "ok",
            ["errorMessage"] = ""
        });
    }

    static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    static readonly Regex ApnsToken = new("^[0-9A-Fa-f]{64}$"), FcmToken = new("^[A-Za-z0-9_:-]+$");

    static (int, JsonNode) PushRelay(JsonNode request)
    {
        var statuses = new JsonArray();
        var pushRequest = request["payload"]?["pushRequest"] as JsonObject;
        if (!"send_push_message".Equals(Text(request, "type"), StringComparison.OrdinalIgnoreCase) || Text(pushRequest, "type") == null)
            return (200, PushError(1, "not a send_push_message with a push request", statuses));
        var tokens = new List<(string, string)>();
        foreach (var platform in new[] { "apns", "fcm" })
            if (request[platform == "apns" ? "apnsDeviceTokenList" : "fcmRegistrationTokenList"] is JsonArray list)
                foreach (var token in list) tokens.Add((platform, token?.ToString() ?? ""));
        if (tokens.Count == 0) return (200, PushError(2, "no device tokens", statuses));

        bool expired = false;
        if ("tap_auth_push_request".Equals(Text(pushRequest, "type"), StringComparison.OrdinalIgnoreCase))
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            long timeout = long.TryParse(Text(pushRequest, "timeoutSeconds"), out var ts) ? ts : 60;
            long created = long.TryParse(Text(pushRequest, "createdTimestamp"), out var cs) ? cs : now;
            long expires = long.TryParse(Text(pushRequest, "expiresTimestamp"), out var es) ? es : created + timeout;
            expired = expires <= now;
        }
        int sent = 0;
        foreach (var (platform, token) in tokens)
        {
            bool valid = (platform == "apns" ? ApnsToken : FcmToken).IsMatch(token);
            string status = !valid ? "InvalidToken" : expired ? "NotSent" : "Sent";
            if (status == "Sent") sent++;
            statuses.Add(new JsonObject { ["token"] = token, ["platform"] = platform, ["status"] = status });
        }
        if (expired) return (200, PushError(3, "push request expired", statuses));
        if (sent == 0) return (200, PushError(4, "no device token accepted", statuses));
        return (200, new JsonObject { ["type"] = "SEND_PUSH_MESSAGE", ["errorCode"] = 0, ["pushTokenStatusList"] = statuses });
    }

    static JsonObject PushError(int code, string message, JsonArray statuses) => new()
    {
        ["type"] = "SEND_PUSH_MESSAGE", ["errorMessage"] = message, ["errorCode"] = code, ["pushTokenStatusList"] = statuses
    };
}
