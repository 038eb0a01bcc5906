// TwilioStandIn: a stand-in for Twilio's REST API (api.twilio.com), used for tests and tries. It is NOT part of the product.
// It serves on 127.0.0.1 what the product's two Twilio clients call, and really sends nothing:
//  - the 2010-04-01 XML API as 002's ElnoLia.TwilioServer.TwilioRestClient speaks it (its ApiBaseUrl is the base URL):
//    Accounts/{sid} (GET; POST FriendlyName), Calls (GET filtered by Called, Caller, Status, StartTime, EndTime; POST
//    Caller or From, Called or To, Url), Calls/{sid}, Calls/{sid}/Segments[/{sid}] (a call is its only segment),
//    SMS/Messages (GET filtered by To, From, MessageDate; POST From, To, Body, StatusCallback), SMS/Messages/{sid},
//    Recordings (GET filtered by CallSid, DateCreated), Recordings/{sid} (GET, DELETE), Notifications (GET filtered by
//    Log, MessageDate), Notifications/{sid}, OutgoingCallerIds (GET filtered by PhoneNumber, FriendlyName; POST),
//    OutgoingCallerIds/{sid} (GET; POST FriendlyName). Lists answer <TwilioResponse><Calls page numpages pagesize total
//    start end><Call>..</Call></Calls></TwilioResponse>, newest first, paged by Page and PageSize. Filters take
//    =, <, <=, >, >= (as 002 writes them: "StartTime>=2009-04-20"); dates compare by day; Log n keeps levels up to n.
//  - the JSON API of the official Twilio SDK: POST Accounts/{sid}/Messages.json and Calls.json (To, From, Body / Url or Twiml).
// Every request needs Basic auth with an account SID and its token; a wrong pair gets 401 and code 20003, as from Twilio.
// A call is run at once: its TwiML (the Twiml parameter, or what its Url answers to a POST; a file:// Url is read from
// disk so a test needs no web server; other non-loopback URLs are not fetched) makes a recording for each <Record>
// (lasting its timeout, as no one speaks) and waits out each <Pause>. A Url that gives no TwiML leaves notification 11200
// "HTTP retrieval failure" (bad XML: 12100) and a failed call. An added caller ID counts as verified at once.
// What was received is kept in memory, written to DATA/received.json after each change and served at GET /received (no auth).
// Settings (command line wins over environment):
//   --port N        / TWILIO_STANDIN_PORT      (default 18470) plain HTTP
//   --tls-port N    / TWILIO_STANDIN_TLS_PORT  (default 0: none) HTTPS with DATA/twilio-standin.crt, made for api.twilio.com
//   --accounts LIST / TWILIO_STANDIN_ACCOUNTS  (default AC0123456789abcdef0123456789abcdef:standin-auth-token) SID:TOKEN,...
//   --data DIR      / TWILIO_STANDIN_DATA      (default /tmp/twiliostandin)
using System.Globalization;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace TwilioStandIn;

class Rec : Dictionary<string, string> { }

class ApiError(int status, int code, string message) : Exception(message)
{
    public int Status = status, Code = code;
}

static class Program
{
    const string Ver = "2010-04-01";
    static string DataDir;
    static readonly Dictionary<string, Rec> Accounts = new();
    // Path under an account, list element, item element, SID prefix.
    static readonly (string Path, string List, string Item, string Prefix)[] Kinds =
    {
        ("Calls", "Calls", "Call", "CA"), ("SMS/Messages", "SMSMessages", "SMSMessage", "SM"),
        ("Recordings", "Recordings", "Recording", "RE"), ("Notifications", "Notifications", "Notification", "NO"),
        ("OutgoingCallerIds", "OutgoingCallerIds", "OutgoingCallerId", "PN"),
    };
    static readonly Dictionary<string, List<Rec>> Store = Kinds.ToDictionary(k => k.Item, k => new List<Rec>());
    static readonly HashSet<string> DateFields = new() { "DateSent", "DateCreated", "StartTime", "EndTime", "MessageDate" };
    static readonly string[] CallStatus = { "ringing", "failed", "busy", "no-answer", "completed", "canceled" };
    static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(5) };
    static readonly JsonSerializerOptions Js = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly Regex Route = new(@"^/2010-04-01/Accounts/([^/.]+)((?:/[^/.]+)*)(\.json)?$");

    static string Setting(string[] args, string name, string env, string def)
    {
        int i = Array.IndexOf(args, "--" + name);
        if (i >= 0 && i + 1 < args.Length) return args[i + 1];
        var v = Environment.GetEnvironmentVariable(env);
        return string.IsNullOrEmpty(v) ? def : v;
    }

    static void Main(string[] args)
    {
        int port = int.Parse(Setting(args, "port", "TWILIO_STANDIN_PORT", "18470"));
        int tlsPort = int.Parse(Setting(args, "tls-port", "TWILIO_STANDIN_TLS_PORT", "0"));
        DataDir = Path.GetFullPath(Setting(args, "data", "TWILIO_STANDIN_DATA", "/tmp/twiliostandin"));
        Directory.CreateDirectory(DataDir);
        string now = Date(DateTime.UtcNow);
        foreach (var pair in Setting(args, "accounts", "TWILIO_STANDIN_ACCOUNTS", "AC0123456789abcdef0123456789abcdef:standin-auth-token").Split(','))
        {
            var p = pair.Split(':', 2);
            Accounts[p[0]] = new Rec { ["Sid"] = p[0], ["FriendlyName"] = p[0], ["Status"] = "2", ["StatusText"] = "active",
                ["DateCreated"] = now, ["DateUpdated"] = now, ["AuthToken"] = p[1] };
        }
        var cert = tlsPort > 0 ? LoadOrMakeCert() : null;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k =>
        {
            k.Listen(IPAddress.Loopback, port);
            if (cert != null) k.Listen(IPAddress.Loopback, tlsPort, o => o.UseHttps(cert));
        });
        var app = builder.Build();
        app.Run(Handle);
        lock (Store) Save();
        Console.WriteLine($"TwilioStandIn listening on 127.0.0.1:{port}" + (cert != null ? $" and https 127.0.0.1:{tlsPort}" : "") + $", data {DataDir}");
        app.Run();
    }

    static async Task Handle(HttpContext ctx)
    {
        var req = ctx.Request;
        var m = Route.Match(req.Path.Value ?? "");
        bool json = m.Groups[3].Success;
        int status;
        string body;
        try
        {
            if (req.Method == "GET" && req.Path == "/received")
                lock (Store) (status, body) = (200, Dump());
            else
            {
                string user = Authenticate(req.Headers.Authorization.ToString());
                if (!m.Success || m.Groups[1].Value != user) throw NotFound(req.Path);
                var form = req.HasFormContentType ? await req.ReadFormAsync() : null;
                Func<string, string> f = k => form != null && form.TryGetValue(k, out var v) ? v.ToString() : null;
                var conds = new List<(string, string, string)>();
                foreach (var part in (req.QueryString.Value ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var q = Regex.Match(WebUtility.UrlDecode(part), @"^([^<>=]+)(<=|>=|=|<|>)(.*)$");
                    if (q.Success) conds.Add((q.Groups[1].Value, q.Groups[2].Value, q.Groups[3].Value));
                }
                (status, body) = Serve(req.Method, user, m.Groups[2].Value.Trim('/'), json, f, conds);
            }
        }
        catch (Exception e) when (e is ApiError || e is FormatException)
        {
            var a = e as ApiError ?? new ApiError(400, 20001, "Invalid parameter: " + e.Message);
            if (a.Status == 401) ctx.Response.Headers.WWWAuthenticate = "Basic realm=\"Twilio API\"";
            string more = "https://www.twilio.com/docs/errors/" + a.Code;
            (status, body) = (a.Status, json
                ? JsonSerializer.Serialize(new { code = a.Code, message = a.Message, more_info = more, status = a.Status }, Js)
                : Wrap($"<RestException><Code>{a.Code}</Code><Message>{SecurityElement.Escape(a.Message)}</Message><MoreInfo>{more}</MoreInfo><Status>{a.Status}</Status></RestException>"));
        }
        ctx.Response.StatusCode = status;
        if (status == 204) return;
        ctx.Response.ContentType = json || body.StartsWith('{') ? "application/json; charset=utf-8" : "application/xml; charset=utf-8";
        await ctx.Response.WriteAsync(body);
    }

    // The account SID of a Basic header whose SID and token match an account's.
    static string Authenticate(string header)
    {
        try
        {
            var up = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring("Basic ".Length))).Split(':', 2);
            if (Accounts.TryGetValue(up[0], out var a) && up.Length == 2 && a["AuthToken"] == up[1]) return up[0];
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException) { }
        throw new ApiError(401, 20003, "Authenticate");
    }

    static ApiError NotFound(string path) => new(404, 20404, $"The requested resource {path} was not found");

    static string Need(string value, string name, int code) =>
        string.IsNullOrEmpty(value) ? throw new ApiError(400, code, $"A '{name}' parameter is required.") : value;

    static (int, string) Serve(string method, string acc, string rest, bool json, Func<string, string> f, List<(string N, string Op, string V)> conds)
    {
        string path = $"/{Ver}/Accounts/{acc}/{rest}";
        if (json)
        {
            if (method == "POST" && rest == "Messages")
                return (201, JsonSerializer.Serialize(MessageJson(SendSms(acc, Need(f("From") ?? f("MessagingServiceSid"), "From", 21603),
                    Need(f("To"), "To", 21604), Need(f("Body"), "Body", 21602), f("StatusCallback"))), Js));
            if (method == "POST" && rest == "Calls")
                return (201, JsonSerializer.Serialize(CallJson(PlaceCall(acc, Need(f("From"), "From", 21213), Need(f("To"), "To", 21201),
                    f("Twiml") == null ? Need(f("Url"), "Url", 21205) : null, f("Twiml"))), Js));
            throw NotFound(path + ".json");
        }
        if (rest == "")
        {
            var a = Accounts[acc];
            if (method == "POST" && f("FriendlyName") != null)
                lock (Store) { a["FriendlyName"] = f("FriendlyName"); a["DateUpdated"] = Date(DateTime.UtcNow); }
            return (200, Wrap(Xml("Account", a)));
        }
        var kind = Kinds.FirstOrDefault(k => rest == k.Path || rest.StartsWith(k.Path + "/"));
        if (kind.Path == null) throw NotFound(path);
        var sub = rest.Substring(kind.Path.Length).Split('/', StringSplitOptions.RemoveEmptyEntries);
        string now = Date(DateTime.UtcNow);
        if (sub.Length == 0 && method == "GET")
        {
            List<Rec> all;
            lock (Store) all = Store[kind.Item].Where(r => r["AccountSid"] == acc).Reverse().ToList();
            return (200, List(kind.List, kind.Item, all, conds));
        }
        if (sub.Length == 0 && method == "POST")
        {
            Rec made = kind.Item switch
            {
                "Call" => PlaceCall(acc, Need(f("Caller") ?? f("From"), "From", 21213), Need(f("Called") ?? f("To"), "To", 21201), Need(f("Url"), "Url", 21205), null),
                "SMSMessage" => SendSms(acc, Need(f("From"), "From", 21603), Need(f("To"), "To", 21604), Need(f("Body"), "Body", 21602), f("StatusCallback")),
                "OutgoingCallerId" => Add(kind.Item, new Rec { ["Sid"] = Sid("PN"), ["AccountSid"] = acc,
                    ["FriendlyName"] = f("FriendlyName") ?? f("PhoneNumber"), ["PhoneNumber"] = Need(f("PhoneNumber"), "PhoneNumber", 21201),
                    ["DateCreated"] = now, ["DateUpdated"] = now, ["ValidationCode"] = RandomNumberGenerator.GetInt32(100000, 1000000).ToString() }),
                _ => throw new ApiError(405, 20004, "Method not allowed"),
            };
            return (201, Wrap(Xml(kind.Item, made)));
        }
        Rec rec;
        lock (Store) rec = Store[kind.Item].FirstOrDefault(r => r["AccountSid"] == acc && r["Sid"] == sub[0]) ?? throw NotFound(path);
        if (sub.Length == 1 && method == "GET") return (200, Wrap(Xml(kind.Item, rec)));
        if (sub.Length == 1 && method == "DELETE" && kind.Item == "Recording")
        {
            lock (Store) { Store[kind.Item].Remove(rec); Save(); }
            return (204, "");
        }
        if (sub.Length == 1 && method == "POST" && kind.Item == "OutgoingCallerId")
        {
            lock (Store) { rec["FriendlyName"] = Need(f("FriendlyName"), "FriendlyName", 21201); rec["DateUpdated"] = now; Save(); }
            return (200, Wrap(Xml(kind.Item, rec)));
        }
        if (kind.Item == "Call" && sub.Length > 1 && sub[1] == "Segments" && method == "GET")
        {
            if (sub.Length == 2) return (200, List("Calls", "Call", new List<Rec> { rec }, conds));
            if (sub.Length == 3 && sub[2] == rec["Sid"]) return (200, Wrap(Xml("Call", rec)));
        }
        throw sub.Length == 1 ? new ApiError(405, 20004, "Method not allowed") : NotFound(path);
    }

    static string List(string list, string item, List<Rec> recs, List<(string N, string Op, string V)> conds)
    {
        int page = 0, size = 50;
        foreach (var c in conds)
        {
            if (c.N == "Page") page = int.Parse(c.V);
            if (c.N == "PageSize") size = int.Parse(c.V);
        }
        var hits = recs.Where(r => conds.All(c => Match(item, r, c))).ToList();
        var shown = hits.Skip(page * size).Take(size).ToList();
        int start = page * size, end = start + Math.Max(shown.Count - 1, 0), pages = (hits.Count + size - 1) / size;
        return Wrap($"<{list} page=\"{page}\" numpages=\"{pages}\" pagesize=\"{size}\" total=\"{hits.Count}\" start=\"{start}\" end=\"{end}\">"
            + string.Concat(shown.Select(r => Xml(item, r))) + $"</{list}>");
    }

    static bool Match(string item, Rec r, (string N, string Op, string V) c)
    {
        string field = c.N == "MessageDate" && item == "SMSMessage" ? "DateSent" : c.N;
        if (c.N == "Page" || c.N == "PageSize" || !r.TryGetValue(field, out var have)) return true;
        // 002's NotificationFilter sends int.MaxValue to see every level, so a level shows itself and those below it.
        if (field == "Log") return int.Parse(have) <= int.Parse(c.V);
        int cmp = DateFields.Contains(field)
            ? string.CompareOrdinal(DateTime.Parse(have, CultureInfo.InvariantCulture).ToUniversalTime().ToString("yyyy-MM-dd"), c.V)
            : string.Compare(have, c.V, StringComparison.OrdinalIgnoreCase);
        return c.Op switch { "<" => cmp < 0, "<=" => cmp <= 0, ">" => cmp > 0, ">=" => cmp >= 0, _ => cmp == 0 };
    }

    static Rec SendSms(string acc, string from, string to, string body, string callback)
    {
        string now = Date(DateTime.UtcNow);
        return Add("SMSMessage", new Rec { ["Sid"] = Sid("SM"), ["AccountSid"] = acc, ["From"] = from, ["To"] = to, ["Body"] = body,
            ["Status"] = "queued", ["DateSent"] = now, ["Flags"] = "1", ["DateCreated"] = now, ["DateUpdated"] = now, ["StatusCallback"] = callback ?? "" });
    }

    static Rec PlaceCall(string acc, string from, string to, string url, string twiml)
    {
        var start = DateTime.UtcNow;
        string now = Date(start), sid = Sid("CA");
        var call = new Rec { ["Sid"] = sid, ["AccountSid"] = acc, ["CallSegmentSid"] = "", ["Called"] = to, ["Caller"] = from,
            ["PhoneNumberSid"] = "", ["Status"] = "4", ["DateCreated"] = now, ["DateUpdated"] = now, ["StartTime"] = now,
            ["EndTime"] = now, ["Duration"] = "0", ["Price"] = "0.00", ["Flags"] = "1", ["Annotation"] = "", ["Url"] = url ?? "", ["Twiml"] = twiml ?? "" };
        XDocument doc = null;
        try
        {
            if (twiml == null)
            {
                var u = new Uri(url);
                if (u.IsFile) twiml = File.ReadAllText(u.LocalPath);
                else if (!u.IsLoopback) throw new HttpRequestException("the stand-in fetches only loopback and file URLs");
                else
                {
                    var post = new HttpRequestMessage(HttpMethod.Post, u) { Content = new FormUrlEncodedContent(new Dictionary<string, string> {
                        ["CallSid"] = sid, ["AccountSid"] = acc, ["From"] = from, ["To"] = to, ["CallStatus"] = "in-progress",
                        ["Direction"] = "outbound-api", ["ApiVersion"] = Ver }) };
                    twiml = Http.Send(post).EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
                }
            }
            doc = XDocument.Parse(twiml);
        }
        catch (Exception e)
        {
            bool fetched = twiml != null;
            Add("Notification", new Rec { ["Sid"] = Sid("NO"), ["AccountSid"] = acc, ["CallSid"] = sid, ["Log"] = "0",
                ["ErrorCode"] = fetched ? "12100" : "11200", ["MoreInfo"] = "https://www.twilio.com/docs/errors/" + (fetched ? "12100" : "11200"),
                ["MessageText"] = fetched ? "Document parse failure" : "HTTP retrieval failure", ["MessageDate"] = now,
                ["RequestMethod"] = "POST", ["RequestURL"] = url ?? "", ["RequestVariables"] = "", ["ResponseHeaders"] = "",
                ["ResponseBody"] = fetched ? twiml : e.Message, ["DateCreated"] = now, ["DateUpdated"] = now });
        }
        int seconds = 0;
        foreach (var verb in doc?.Root?.Descendants() ?? Enumerable.Empty<XElement>())
        {
            if (verb.Name.LocalName == "Pause") seconds += (int?)verb.Attribute("length") ?? 1;
            if (verb.Name.LocalName != "Record") continue;
            int length = (int?)verb.Attribute("timeout") ?? 5;
            string at = Date(start.AddSeconds(seconds));
            Add("Recording", new Rec { ["Sid"] = Sid("RE"), ["AccountSid"] = acc, ["CallSid"] = sid, ["Duration"] = length.ToString(),
                ["DateCreated"] = at, ["DateUpdated"] = at });
            seconds += length;
        }
        call["Status"] = doc == null ? "1" : "4";
        call["Duration"] = seconds.ToString();
        call["EndTime"] = Date(start.AddSeconds(seconds));
        return Add("Call", call);
    }

    static object MessageJson(Rec r) => new Dictionary<string, object>
    {
        ["sid"] = r["Sid"], ["account_sid"] = r["AccountSid"], ["from"] = r["From"], ["to"] = r["To"], ["body"] = r["Body"],
        ["status"] = r["Status"], ["direction"] = "outbound-api", ["num_segments"] = (r["Body"].Length <= 160 ? 1 : (r["Body"].Length + 152) / 153).ToString(),
        ["num_media"] = "0", ["price"] = null, ["price_unit"] = "USD", ["error_code"] = null, ["error_message"] = null,
        ["date_created"] = r["DateCreated"], ["date_updated"] = r["DateUpdated"], ["date_sent"] = r["DateSent"], ["api_version"] = Ver,
        ["uri"] = $"/{Ver}/Accounts/{r["AccountSid"]}/Messages/{r["Sid"]}.json",
    };

    static object CallJson(Rec r) => new Dictionary<string, object>
    {
        ["sid"] = r["Sid"], ["account_sid"] = r["AccountSid"], ["from"] = r["Caller"], ["to"] = r["Called"],
        ["status"] = CallStatus[int.Parse(r["Status"])], ["direction"] = "outbound-api", ["duration"] = r["Duration"],
        ["start_time"] = r["StartTime"], ["end_time"] = r["EndTime"], ["price"] = null, ["price_unit"] = "USD",
        ["date_created"] = r["DateCreated"], ["date_updated"] = r["DateUpdated"], ["api_version"] = Ver,
        ["uri"] = $"/{Ver}/Accounts/{r["AccountSid"]}/Calls/{r["Sid"]}.json",
    };

    static Rec Add(string item, Rec r)
    {
        lock (Store) { Store[item].Add(r); Save(); }
        return r;
    }

    static void Save() => File.WriteAllText(Path.Combine(DataDir, "received.json"), Dump());

    static string Dump() => JsonSerializer.Serialize(Store, new JsonSerializerOptions(Js) { WriteIndented = true });

    static string Sid(string prefix) => prefix + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();

    static string Date(DateTime utc) => utc.ToString("ddd, dd MMM yyyy HH:mm:ss '+0000'", CultureInfo.InvariantCulture);

    static string Wrap(string inner) => "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<TwilioResponse>" + inner + "</TwilioResponse>";

    static string Xml(string item, Rec r) =>
        $"<{item}>" + string.Concat(r.Select(kv => $"<{kv.Key}>{SecurityElement.Escape(kv.Value)}</{kv.Key}>")) + $"</{item}>";

    // Self-signed certificate for api.twilio.com (and localhost, 127.0.0.1), made at first start and kept as PEM in the
    // data folder; trusting it is a step of its own (see run.sh).
    static X509Certificate2 LoadOrMakeCert() =>
        StandInCert.LoadOrMake(Path.Combine(DataDir, "twilio-standin.crt"), Path.Combine(DataDir, "twilio-standin.key"),
            "CN=api.twilio.com, O=TwilioStandIn", "api.twilio.com", "localhost");
}
