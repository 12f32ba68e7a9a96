// Stand-in for the cloud platform's HTTP API (the platform itself cannot be had), written from the
// calls of the sync tasks in 004 (DownloadBasedataTask, DownloadNeedUpdateBasedataTask,
// UploadBasedataTask) and of 001 (ModifyVillageNameWin, CarInfoDisplayControl's renewal QR code).
// It serves the tests and examples/PlatformSync on 127.0.0.1 and keeps everything in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Platform
{
    /// <summary>
    /// HttpListener on 127.0.0.1:port. The tasks POST biz_content=&lt;json&gt; to /api{Type}/{action};
    /// replies are PlatformResultModel JSON {code,msg,subCode,subMsg,datas}, success subCode "1000".
    /// Records put in with Offer are kept per type and site (proxy number): listByProxyNo /
    /// listPageByProxyNo serve all of the asking site's rows of the type, listLatestByProxyNo those
    /// not confirmed yet through updateStatusByIds; upload keeps the posted records per type (its
    /// body names no site); whetherToExamine answers Approved; a refused type answers a failure
    /// code. GET /apiBaseVillage/getdic gives this server's address as the payment service, whose
    /// /SystemApi/CheckSupportOnlinePay?pid= is true for a car park the platform holds a
    /// BaseParkinfo row of.
    /// </summary>
    public sealed class PlatformServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, List<JObject>> Offered = new Dictionary<string, List<JObject>>();
        private readonly Dictionary<string, List<JObject>> Uploaded = new Dictionary<string, List<JObject>>();
        private readonly HashSet<string> refused = new HashSet<string>();
        public readonly List<string> Confirmed = new List<string>();
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        public readonly List<string> Requests = new List<string>();
        public bool Approved = true;
        public string Url { get; }

        public PlatformServer(int port)
        {
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Offers records of a type to a site; key names the sync key that confirmations carry.</summary>
        public void Offer(string proxyNo, string type, string key, params object[] records)
        {
            lock (this)
            {
                if (!Offered.ContainsKey(proxyNo + "/" + type)) Offered[proxyNo + "/" + type] = new List<JObject>();
                keys[type] = key;
                Offered[proxyNo + "/" + type].AddRange(records.Select(JObject.FromObject));
            }
        }

        /// <summary>From now on every call for the type answers a failure code.</summary>
        public void Refuse(string type)
        {
            lock (this) refused.Add(type);
        }

        public List<JObject> UploadedOf(string type)
        {
            lock (this) return Uploaded.ContainsKey(type) ? Uploaded[type].ToList() : new List<JObject>();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string content = body.StartsWith("biz_content=") ? WebUtility.UrlDecode(body.Substring(12)) : body;
                string[] path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
                object reply;
                lock (this)
                {
                    Requests.Add(ctx.Request.Url.AbsolutePath);
                    try { reply = Answer(path[0], path[1], content, ctx.Request.QueryString["pid"]); }
                    catch (Exception ex) { reply = new { code = "500", msg = "", subCode = "500", subMsg = ex.Message, datas = (object)null }; }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private object Answer(string api, string action, string content, string pid)
        {
            // The payment service that getdic names: CheckSupportOnlinePay answers PayStatus {result,msg,data}.
            if (api == "SystemApi")
                return new { result = Offered.Where(o => o.Key.EndsWith("/BaseParkinfo")).SelectMany(o => o.Value).Any(r => (string)r["PKID"] == pid), msg = "", data = (object)null };
            string type = api.Substring(3);
            if (refused.Contains(type))
                return new { code = "200", msg = "", subCode = "2002", subMsg = "接口未开通", datas = (object)null };
            // Download and approval bodies are {"proxyNo":...}; confirmations and uploads are arrays.
            string site = content.StartsWith("{") ? (string)JObject.Parse(content)["proxyNo"] : "";
            List<JObject> offered = Offered.ContainsKey(site + "/" + type) ? Offered[site + "/" + type] : new List<JObject>();
            switch (action)
            {
                case "getdic":
                    // The caller reads code (not subCode) and takes datas as the payment service's address.
                    return new { code = "1000", msg = "", subCode = "1000", subMsg = "成功", datas = Url };
                case "whetherToExamine":
                    return Approved ? Ok(null) : new { code = "200", msg = "", subCode = "2001", subMsg = "未开通", datas = (object)null };
                case "listByProxyNo":
                    return Ok(offered);
                case "listPageByProxyNo":
                    JObject page = JObject.Parse(content);
                    int limit = (int)page["limit"];
                    return Ok(offered.Skip(((int)page["page"] - 1) * limit).Take(limit).ToList());
                case "listLatestByProxyNo":
                    return Ok(offered.Where(r => !Confirmed.Contains((string)r[keys[type]])).ToList());
                case "updateStatusByIds":
                    Confirmed.AddRange(JArray.Parse(content).Select(t => (string)t));
                    return Ok(null);
                case "upload":
                    if (!Uploaded.ContainsKey(type)) Uploaded[type] = new List<JObject>();
                    Uploaded[type].AddRange(JArray.Parse(content).Cast<JObject>());
                    return Ok(null);
            }
            return new { code = "404", msg = "", subCode = "404", subMsg = "no such action", datas = (object)null };
        }

        private static object Ok(object datas)
        {
            return new { code = "200", msg = "", subCode = "1000", subMsg = "成功", datas };
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
