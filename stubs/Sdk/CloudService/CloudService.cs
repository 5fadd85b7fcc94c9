// Stand-in for the publisher's cloud service that the GarlaDex mini SDK (GarlaDex.HttpRequest,
// GarlaDexMiniManager) calls at cloud.sdkservice.example and track.sdkservice.example: a local stand-in,
// not the publisher's server, written from the game's requests and from the fields its callers read.
// It listens on 127.0.0.1 (a free port the OS gives), maps both host names there through
// StandIn.HostNet.Map, and never calls out. Login gives a local guest user per channel user; orders
// stay unpaid (nothing to deliver or resend); gift codes are refused; tracking calls are recorded.
// Replies are JSON {"status":200|400|401|404, "msg":..., "data":...} as the callers parse them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace StandIn
{
    public sealed class CloudService : IDisposable
    {
        public const string CloudHost = "cloud.sdkservice.example", TrackHost = "track.sdkservice.example";

        public sealed record Received(string Method, string Path, IReadOnlyDictionary<string, string> Fields);
        public sealed class User { public long Id; public string Token, ChannelId, Extension; }
        public sealed class Order { public string Id, ProductId, ProductName; public long UserId; public int Money, Polls; }

        readonly object gate = new object();
        readonly List<Received> received = new List<Received>();
        readonly Dictionary<string, User> users = new Dictionary<string, User>();   // by channelId + extension
        readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        HttpListener listener;
        long nextUserId = 100000, nextOrder;

        /// <summary>http://127.0.0.1:PORT once started.</summary>
        public string BaseUrl { get; private set; }
        /// <summary>The "data" of the ad configure reply (MggControl's AdvertParams); ads off unless a test sets it.</summary>
        public string AdConfig { get; set; } =
            @"{""advertSwitch"":false,""adSwitch"":{""customSwitch"":false,""splashSwitch"":false,""nativeSplashSwitch"":false," +
            @"""bannerSwitch"":false,""nativeBannerSwitch"":false,""intersSwitch"":false,""intersVideoSwitch"":false,""nativeIntersSwitch"":false," +
            @"""nativeBigSwitch"":false,""videoSwitch"":false,""floatSwitch"":false,""nativeLucencyAdvertSwitch"":false}," +
            @"""adBannerControl"":{""refreshRate"":30,""loadIntervalTime"":0,""priority"":""banner"",""maxCloseNum"":0}," +
            @"""adIntersControl"":{""startNum"":0,""intervalNum"":0,""intervalTime"":0}," +
            @"""adCombineControl"":{""enableSwitch"":false,""intersRatio"":0,""nativeIntersRatio"":0,""intersVideoRatio"":0,""incentiveVideoRatio"":0,""splashAdvertRatio"":0}," +
            @"""adCombineDelayed"":{""delayedSwitch"":false,""ejectionTime"":0,""ejectionEndTime"":0,""ejectionInterval"":0}," +
            @"""adIncentiveVideoControl"":{""enableSwitch"":false,""startNum"":0,""limitNum"":0,""intervalTime"":0}," +
            @"""advertIdMini"":{""bannerAdvertId"":"""",""intersAdvertId"":"""",""incentiveVideoAdvertId"":"""",""nativeBannerAdvertId"":""""," +
            @"""nativeIntersAdvertId"":"""",""nativeBigPictureAdvertId"":"""",""floatIconAdvertId"":""""}}";
        /// <summary>Pay queries of one order after which the SDK stops polling it (pollOrderNumLimited).</summary>
        public int PollLimit { get; set; } = 30;
        /// <summary>The track app key the service knows; when set, activateMulti's sign is checked against it.</summary>
        public string TrackAppKey { get; set; }

        public IReadOnlyList<Received> Requests { get { lock (gate) return received.ToList(); } }
        /// <summary>Tracking events received: track link visits, device activations, user-ascribe reports.</summary>
        public IReadOnlyList<Received> Tracked => Requests.Where(r => r.Path.StartsWith("/track/") || r.Path.EndsWith("/reportUserAscribeTrack")).ToList();
        public IReadOnlyList<User> Users { get { lock (gate) return users.Values.ToList(); } }
        public IReadOnlyList<Order> Orders { get { lock (gate) return orders.Values.ToList(); } }

        /// <summary>Listens on a free local port and maps both service hosts to it (call after Engine.Reset, which clears the map).</summary>
        public CloudService Start()
        {
            for (int attempt = 0; listener == null; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try { l.Start(); listener = l; BaseUrl = "http://127.0.0.1:" + port; }
                catch (HttpListenerException) when (attempt < 20) { l.Close(); }
            }
            HostNet.Map(CloudHost, BaseUrl);
            HostNet.Map(TrackHost, BaseUrl);
            _ = Task.Run(Serve);
            return this;
        }

        public void Dispose()
        {
            if (listener == null) return;
            HostNet.Unmap(CloudHost);
            HostNet.Unmap(TrackHost);
            try { listener.Close(); } catch (ObjectDisposedException) { }
            listener = null;
        }

        async Task Serve()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }   // stopped
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int http = 200; string body;
            try
            {
                var req = ctx.Request;
                var fields = Parse(req.Url.Query.TrimStart('?'));
                using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                {
                    string text = reader.ReadToEnd();
                    if ((req.ContentType ?? "").Contains("json") && text.TrimStart().StartsWith("{"))
                        foreach (var p in JsonDocument.Parse(text).RootElement.EnumerateObject())
                            fields[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    else foreach (var kv in Parse(text)) fields[kv.Key] = kv.Value;
                }
                string path = req.Url.AbsolutePath, auth = req.Headers["Authorization"];
                lock (gate)
                {
                    received.Add(new Received(req.HttpMethod, path, fields));
                    body = Answer(path, fields, auth, ref http);
                }
            }
            catch (Exception ex) { http = 500; body = Reply(500, ex.Message); }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                ctx.Response.StatusCode = http;
                ctx.Response.ContentType = "application/json;charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }   // the client went away
        }

        static Dictionary<string, string> Parse(string form)
        {
            var d = new Dictionary<string, string>();
            foreach (var pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                d[WebUtility.UrlDecode(eq < 0 ? pair : pair[..eq])] = eq < 0 ? "" : WebUtility.UrlDecode(pair[(eq + 1)..]);
            }
            return d;
        }

        static string Reply(int status, string msg, object data = null) =>
            JsonSerializer.Serialize(new Dictionary<string, object> { ["status"] = status, ["msg"] = msg, ["data"] = data });

        // Called under the lock: the reply body for one request.
        string Answer(string path, Dictionary<string, string> f, string auth, ref int http)
        {
            string F(string k) => f.TryGetValue(k, out var v) ? v : "";
            const string mobile = "/api/sdk-server/mobile/";
            if (path == mobile + "login/getMiniToken")
            {
                string key = F("channelId") + "\n" + F("extension");
                if (!users.TryGetValue(key, out var u))
                {
                    u = users[key] = new User { Id = ++nextUserId, Token = Guid.NewGuid().ToString("N"), ChannelId = F("channelId"), Extension = F("extension") };
                    tokens[u.Token] = u;
                }
                return Reply(200, "success", new { token = u.Token, userId = u.Id, nickName = "Guest" + u.Id, extension = u.Extension, channelUserId = u.Extension });
            }
            if (path == "/api/sdk-advert/mobile/advert/downAdConfigure")
                return "{\"status\":200,\"msg\":\"success\",\"data\":" + AdConfig + "}";
            if (path.StartsWith("/track/link/"))
                return Reply(200, "success");
            if (path == "/track/mobile/activateMulti")
            {
                if (TrackAppKey != null && !string.Equals(F("sign"), Md5(F("trackChannelId") + F("osType") + TrackAppKey), StringComparison.OrdinalIgnoreCase))
                    return Reply(400, "sign error");
                return Reply(200, "success", new { deviceSource = F("osType"), trackDeviceId = Guid.NewGuid().ToString("N"), trackToken = Guid.NewGuid().ToString("N") });
            }
            // The WeChat/TikTok pay callbacks: no payment is ever made here, so none is confirmed.
            if (path == "/api/sdk-server/pay/callback/weixinminigame" || path == "/api/sdk-server/pay/callback/tiktokminigamepay")
                return Reply(400, orders.ContainsKey(f.ContainsKey("outTradeNo") ? F("outTradeNo") : F("customId")) ? "order not paid" : "order not found");
            if (!path.StartsWith(mobile)) { http = 404; return Reply(404, "not found"); }

            // Everything else under mobile/ is for a signed-in user: the Authorization header carries the token.
            if (!tokens.TryGetValue(auth ?? F("garladexToken"), out var user)) return Reply(401, "token invalid");
            orders.TryGetValue(F("orderId"), out var order);
            if (order != null && order.UserId != user.Id) order = null;
            switch (path[mobile.Length..])
            {
                case "login/loginMarToken":
                    return F("userId") == user.Id.ToString() && F("garladexToken") == user.Token
                        ? Reply(200, "success", new { token = user.Token, userId = user.Id }) : Reply(401, "token invalid");
                case "reportUserAscribeTrack":
                    return Reply(200, "success");
                case "pay/getOrderId":
                    int.TryParse(F("orderMoney"), out int money);
                    var o = new Order { Id = DateTime.UtcNow.ToString("yyyyMMddHHmmss") + (++nextOrder).ToString("D6"), UserId = user.Id, ProductId = F("productId"), ProductName = F("productName"), Money = money };
                    orders[o.Id] = o;
                    return Reply(200, "success", new { orderId = o.Id, productId = o.ProductId, productName = o.ProductName, orderMoney = o.Money });
                case "pay/payQuery":
                    if (order == null) return Reply(400, "order not found");
                    order.Polls++;
                    return Reply(200, "success", new { orderId = order.Id, productId = order.ProductId, orderState = 0, pollOrderNum = order.Polls, pollOrderNumLimited = PollLimit });
                case "pay/automaticResendOrder":
                    return Reply(200, "success", Array.Empty<object>());   // orders stay unpaid: none waits for delivery
                case "pay/propComplete":
                    return Reply(400, order == null ? "order not found" : "order not paid");
                case "giftbag/exchangeGiftbag":
                    return Reply(400, "gift code invalid");
            }
            http = 404;
            return Reply(404, "not found");
        }

        static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    }
}
