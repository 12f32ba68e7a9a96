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

namespace ParkSetting.Tests
{
    /// <summary>
    /// Test stand-in for the cloud platform's HTTP API on 127.0.0.1: POST biz_content=&lt;json&gt; to
    /// /api{Type}/{action}; replies {code,msg,subCode,subMsg,datas}, success subCode "1000".
    /// Records put in Offered are served by listByProxyNo / listPageByProxyNo (all of them) and
    /// by listLatestByProxyNo (those not confirmed yet through updateStatusByIds); upload stores
    /// the posted records in Uploaded; whetherToExamine answers Approved.
    /// </summary>
    public sealed class PlatformServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, List<JObject>> Offered = new Dictionary<string, List<JObject>>();
        private readonly Dictionary<string, List<JObject>> Uploaded = new Dictionary<string, List<JObject>>();
        public readonly List<string> Confirmed = new List<string>();
        private readonly Dictionary<string, string> keys = new Dictionary<string, string>();
        public readonly List<string> Requests = new List<string>();
        public bool Approved = true;
        public string Url { get; }

        public PlatformServer()
        {
            Url = "http://127.0.0.1:" + FreePort();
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

        /// <summary>Offers records of a type; key names the sync key that confirmations carry.</summary>
        public void Offer(string type, string key, params object[] records)
        {
            lock (this)
            {
                if (!Offered.ContainsKey(type)) Offered[type] = new List<JObject>();
                keys[type] = key;
                Offered[type].AddRange(records.Select(JObject.FromObject));
            }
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
                    try { reply = Answer(path[0].Substring(3), path[1], content); }
                    catch (Exception ex) { reply = new { code = "500", msg = "", subCode = "500", subMsg = ex.Message, datas = (object)null }; }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private object Answer(string type, string action, string content)
        {
            List<JObject> offered = Offered.ContainsKey(type) ? Offered[type] : new List<JObject>();
            switch (action)
            {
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
