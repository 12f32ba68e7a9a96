/*
 * Exercises the device-facing links against live local endpoints: an MQTT link against a broker
 * already listening on port 1883, a websocket client against the program's own websocket server,
 * the HTTP wrappers of several face and door terminals against a one-shot listener, and the gate
 * decision in CameraBase against a recording driver. Each test feeds events into blocking
 * collections and waits on them with timeouts, so a missing message fails an assertion instead of
 * hanging the run. Apart from the broker, every endpoint takes its port from
 * PlatformServer.FreePort.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Common.Entities.Validation;
using Framework.Common;
using Framework.Common.Model;
using Framework.Common.PlatformDataSync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Platform;
using uPLibrary.Networking.M2Mqtt;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace ParkSetting.Tests
{
    /// <summary>The MQTT platform link, the websocket client and server, the face/door terminal wrappers.</summary>
    public class DeviceLinkTests
    {
        /// <summary>
        /// Pulls messages off the queue until one satisfies the predicate, dropping the ones before
        /// it. It returns null once no message arrives for 10 s, so a missing reply turns into a
        /// failed NotNull or Contains instead of a hang.
        /// </summary>
        private static string Take(BlockingCollection<string> seen, Func<string, bool> match)
        {
            string m;
            // The 10 s timeout restarts for each message taken, so a steady stream of non-matching
            // messages keeps the loop going for longer than that.
            while (seen.TryTake(out m, 10000))
            {
                if (match(m)) return m;
            }
            return null;
        }

        // The link announces itself ("open"), receives the platform's commands on its topic,
        // publishes replies, and the broker publishes its "close" will when the link drops.
        [Fact]
        public void MqttLinkAnnouncesReceivesPublishesAndLeavesItsWill()
        {
            // A fresh topic name per run ("T" plus ten hex digits) keeps this run's open, close
            // and reply messages apart from other clients or earlier runs on the same broker.
            string proxy = "T" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var seen = new BlockingCollection<string>();
            // Stands in for the platform side: a plain client that listens on the announcement
            // topic and on this link's reply topic.
            var platform = new MqttClient("127.0.0.1", 1883, false, null, null, MqttSslProtocols.None);
            platform.MqttMsgPublishReceived += (s, e) => seen.Add(Encoding.UTF8.GetString(e.Message));
            // Connects with a clean session, no will of its own and a 30 s keep-alive, so only the
            // link under test carries a will.
            platform.Connect("platform" + proxy, null, null, false, 0, false, null, null, true, 30);
            // Subscribes to both topics at QoS 1 before the link starts, so the link's "open"
            // announcement is already being listened for when it is published.
            platform.Subscribe(new[] { "sendWill", "server" + proxy }, new byte[] { 1, 1 });

            var link = new MqttClientServices();
            var states = new BlockingCollection<bool>();
            var received = new BlockingCollection<PlatformMqttReModel>();
            link.OnConnectStateChange_EventHandle += states.Add;
            link.OnMessageRecvied += received.Add;

            // Start is expected to return true. The state event then reports true, and an
            // announcement naming this topic with "open" arrives on a subscribed topic.
            Assert.True(link.Start("127.0.0.1", 1883, proxy, proxy, "user", "pwd"));
            bool state;
            Assert.True(states.TryTake(out state, 5000) && state);
            Assert.NotNull(Take(seen, m => m.Contains(proxy) && m.Contains("\"open\"")));

            // The command goes to the topic named after the link. biz_content is itself a JSON
            // string, here an empty object, and the parsed model comes back through
            // OnMessageRecvied.
            platform.Publish(proxy, Encoding.UTF8.GetBytes("{\"uuid\":\"u1\",\"type\":\"opengate\",\"biz_content\":\"{}\"}"));
            PlatformMqttReModel command;
            Assert.True(received.TryTake(out command, 5000));
            Assert.Equal("opengate", command.type);

            // The reply is published to the model's serverTopic, and the platform client finds it
            // there by its uuid.
            Assert.True(link.SendMessage(new PlatformMqttReModel { uuid = "u1", serverTopic = "server" + proxy, type = "answer" }));
            Assert.Contains("\"answer\"", Take(seen, m => m.Contains("\"u1\"")));
            // With no serverTopic there is nowhere to publish, and SendMessage reports false.
            Assert.False(link.SendMessage(new PlatformMqttReModel { uuid = "u2" }));

            // Drop the TCP link without a DISCONNECT, as a crash or a cable pull would.
            object client = typeof(MqttClientServices).GetField("_MqttClient", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(link);
            var tcp = (TcpClient)client.GetType().GetField("tcp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
            // Shutting the socket down both ways looks like a lost connection to the broker, which
            // then publishes the stored will, the "close" message.
            tcp.Client.Shutdown(SocketShutdown.Both);
            Assert.NotNull(Take(seen, m => m.Contains(proxy) && m.Contains("\"close\"")));
            // The link must notice the drop by itself: the state event reports false within 5 s,
            // and IsConnected agrees.
            Assert.True(states.TryTake(out state, 5000) && !state);
            Assert.False(link.IsConnected);
        }

        /// <summary>
        /// Server-side handler that records each message it receives. The collection is static, so
        /// the test can read it without holding the instance the server actually runs.
        /// </summary>
        public class RecordingBehavior : WebSocketBehavior
        {
            public static readonly BlockingCollection<string> Received = new BlockingCollection<string>();

            protected override void OnMessage(MessageEventArgs e)
            {
                // RawData is decoded as UTF-8 for text and binary frames alike, so the output of
                // SendMessage and of SendData compare the same way.
                Received.Add(Encoding.UTF8.GetString(e.RawData));
            }
        }

        // A client connects to the server, text goes both ways, and the server reports
        // the paths its clients asked for in their query (checked every 10 s).
        [Fact]
        public void WebsocketClientAndServerTalkBothWays()
        {
            int port = PlatformServer.FreePort();
            var server = new WebSocketHolder();
            var paths = new BlockingCollection<string>();
            // Each report of the clients' requested paths is joined with commas, so a single
            // string comparison can check it.
            server.OnHostClientChecked += list => paths.Add(string.Join(",", list));
            // Serves RecordingBehavior under the path "park", on the port chosen above.
            server.Start("127.0.0.1", port, new RecordingBehavior(), "park");
            // The relation query carries two gate names joined by an underscore. The server is
            // expected to report them split, as "gate1,gate2".
            var client = new WebSocketClient("ws://127.0.0.1:" + port + "/park?relation=gate1_gate2");
            var states = new BlockingCollection<bool>();
            var arrived = new BlockingCollection<string>();
            client.OnConnectStateChanged_EventHandle += states.Add;
            client.OnMessageArrived += arrived.Add;
            try
            {
                // Before Init there is no connection, so SendMessage reports false and does not
                // throw.
                Assert.False(client.SendMessage("too early"));
                client.Init();
                bool state;
                Assert.True(states.TryTake(out state, 5000) && state);

                Assert.True(client.SendMessage("hello server"));
                Assert.True(client.SendData("binary hello"));
                string m;
                // Frames are expected in the order they were sent: the text first, then the binary
                // one.
                Assert.True(RecordingBehavior.Received.TryTake(out m, 5000));
                Assert.Equal("hello server", m);
                Assert.True(RecordingBehavior.Received.TryTake(out m, 5000));
                Assert.Equal("binary hello", m);

                server.Send("hello client");
                // The second Send takes a model. The client receives it as JSON text, and that
                // text deserializes back with the same uuid.
                server.Send(new PlatformMqttReModel { uuid = "u9", type = "notice" });
                Assert.True(arrived.TryTake(out m, 5000));
                Assert.Equal("hello client", m);
                Assert.True(arrived.TryTake(out m, 5000));
                Assert.Equal("u9", JsonConvert.DeserializeObject<PlatformMqttReModel>(m).uuid);

                // Waits up to 15 s because the server checks its clients' paths every 10 s, so at
                // least one check can fall inside the wait.
                Assert.True(paths.TryTake(out m, 15000));
                Assert.Equal("gate1,gate2", m);

                // After DisConnect the state event reports false, and sending reports false again.
                client.DisConnect();
                Assert.True(states.TryTake(out state, 5000) && !state);
                Assert.False(client.SendMessage("after close"));
            }
            finally
            {
                // Runs even when an assertion fails, so the client and the server's port are
                // released. On the success path DisConnect is called a second time here.
                client.DisConnect();
                server.Stop();
            }
        }

        /// <summary>A terminal on 127.0.0.1 that answers one request and records it.</summary>
        private sealed class Terminal : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly Thread thread;
            /// <summary>
            /// Field initializers run before the constructor body, so Port is already set when the
            /// prefix is built from it.
            /// </summary>
            public readonly int Port = PlatformServer.FreePort();
            /// <summary>
            /// Filled in by the listener thread. They are meant to be read only after Wait has
            /// joined that thread, and stay null if no request came.
            /// </summary>
            public string Method, Path, Body, ContentType, Authorization;

            /// <summary>
            /// Starts listening at once, so the request a test sends right after construction finds
            /// the listener open. status lets a test make the terminal answer with an error code.
            /// </summary>
            public Terminal(string answer, int status = 200)
            {
                listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                listener.Start();
                // Serves exactly one request. It records method, path, content type, Authorization
                // header and body, then writes the canned answer with the given status and closes
                // the response.
                thread = new Thread(() =>
                {
                    HttpListenerContext ctx;
                    // GetContext blocks until a request comes. Closing the listener in Dispose
                    // makes it throw, which ends the thread when no request ever arrived.
                    try { ctx = listener.GetContext(); }
                    catch (Exception) { return; } // closed before any request came
                    Method = ctx.Request.HttpMethod;
                    Path = ctx.Request.Url.AbsolutePath;
                    ContentType = ctx.Request.ContentType;
                    Authorization = ctx.Request.Headers["Authorization"];
                    Body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.StatusCode = status;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }) { IsBackground = true };
                thread.Start();
            }

            public string Address { get { return "127.0.0.1"; } }

            /// <summary>Waits until the request is recorded.</summary>
            public void Wait()
            {
                // Joins for at most 5 s. If no request came, the recorded fields stay null and the
                // assertions after the call fail.
                thread.Join(5000);
            }

            public void Dispose()
            {
                // Closing frees the port and releases a thread still blocked in GetContext.
                listener.Close();
            }
        }

        // Each wrapper sends the terminal's request and hands back its answer unchanged.
        [Fact]
        public void KFSDKOpensTheDoor()
        {
            using (var t = new Terminal("{\"success\":true}"))
            {
                // The pass argument goes into a JSON body that is POSTed to
                // /device/openDoorControl, and the answer comes back unchanged.
                Assert.Equal("{\"success\":true}", new Framework.Common.KFSDK.KFSDK(t.Address, t.Port, "pw").MopenDoorControl("123"));
                t.Wait();
                Assert.Equal("POST", t.Method);
                Assert.Equal("/device/openDoorControl", t.Path);
                Assert.Equal("{\"pass\":\"123\"}", t.Body);
            }
        }

        [Fact]
        public void JLSDKDeletesAPerson()
        {
            using (var t = new Terminal("{\"Code\":1}"))
            {
                // Mdelete posts a JSON request named personListRequest. It carries the session at
                // the top level, and the action and person id under Data.
                Assert.Equal("{\"Code\":1}", new Framework.Common.JLSDK.JLSDK(t.Address, t.Port, "pw").Mdelete("s1", "p7"));
                t.Wait();
                Assert.Equal("/Request", t.Path);
                Assert.StartsWith("application/json", t.ContentType);
                JObject request = JObject.Parse(t.Body);
                Assert.Equal("personListRequest", (string)request["Name"]);
                Assert.Equal("s1", (string)request["Session"]);
                Assert.Equal("deletePerson", (string)request["Data"]["Action"]);
                Assert.Equal("p7", (string)request["Data"]["Personid"]);
            }
        }

        [Fact]
        public void RLLCSDKOpensTheDoorWithAForm()
        {
            using (var t = new Terminal("{\"status\":1}"))
            {
                // The form value is URL-encoded: the space becomes '+' and '&' becomes %26, so "a
                // b&c" arrives as key=a+b%26c.
                Assert.Equal("{\"status\":1}", new Framework.Common.RLLC.RLLCSDK(t.Address, t.Port, "pw").MopenDoorControl("a b&c"));
                t.Wait();
                Assert.Equal("/open", t.Path);
                Assert.Equal("key=a+b%26c", t.Body);
            }
        }

        [Fact]
        public void RLDXSDKDeletesAPerson()
        {
            using (var t = new Terminal("{\"result\":1}"))
            {
                var model = new global::Common.Entities.RLYF.Delete { pass = "123", id = "p 1" };
                // Both model properties become form fields, pass first and then id, with the space
                // in the id encoded as '+'.
                Assert.Equal("{\"result\":1}", new Framework.Common.RLDX.RLDXSDK(t.Address, t.Port, "pw").Mdelete(model));
                t.Wait();
                Assert.Equal("/person/delete", t.Path);
                Assert.Equal("pass=123&id=p+1", t.Body);
            }
        }

        [Fact]
        public void RLDXSDKSetsTheTimeWithItsPassword()
        {
            using (var t = new Terminal("{\"result\":1}"))
            {
                var model = new global::Common.Entities.RLYF.SetTime { curTime = "2016-12-24 08:58:59", pass = "123456" };
                Assert.Equal("{\"result\":1}", new Framework.Common.RLDX.RLDXSDK(t.Address, t.Port, "pw").MsetTime(model));
                t.Wait();
                // The colons and the space in the time string are encoded as %3A and '+', and the
                // pass field follows as a second field.
                Assert.Equal("curTime=2016-12-24+08%3A58%3A59&pass=123456", t.Body);
            }
        }

        [Fact]
        public void RLYFSDKSendsThePersonAsOneFormField()
        {
            using (var t = new Terminal("{\"result\":1}"))
            {
                // The person is an anonymous object whose name holds '&', '+' and '%', the
                // characters that have a meaning in a form body.
                var model = new global::Common.Entities.RLYF.Create { pass = "123", person = new { id = "p1", name = "A&B+C%" } };
                new Framework.Common.RLYF.RLYFSDK(t.Address, t.Port, "pw").Mcreate(model);
                t.Wait();
                // Splitting the raw body on '&' gives exactly two fields only if the '&' inside
                // the name was encoded instead of being left to split the form.
                string[] fields = t.Body.Split('&');
                Assert.Equal(2, fields.Length);
                // URL-decoding the person field and parsing it as JSON gives the name back intact,
                // so the whole person went in as a single encoded JSON string.
                Assert.Equal("A&B+C%", (string)JObject.Parse(WebUtility.UrlDecode(fields[1].Substring("person=".Length)))["name"]);
            }
        }

        [Fact]
        public void RLYFSDKAsksForTheDeviceKey()
        {
            using (var t = new Terminal("{\"result\":1,\"data\":\"K1\"}"))
            {
                // Posts an empty body to /getDeviceKey and returns the terminal's answer, data
                // included, as received.
                Assert.Equal("{\"result\":1,\"data\":\"K1\"}", new Framework.Common.RLYF.RLYFSDK(t.Address, t.Port, "pw").MSgetDeviceKey());
                t.Wait();
                Assert.Equal("POST", t.Method);
                Assert.Equal("/getDeviceKey", t.Path);
                Assert.Equal("", t.Body);
            }
        }

        [Fact]
        public void HXFaceSDKRemovesAUserAtItsAddressAlone()
        {
            using (var t = new Terminal("{\"code\":0}"))
            {
                // The port argument is ignored: the address carries it.
                var sdk = new Framework.Common.HX_FaceSDK.HX_FaceSDK(t.Address + ":" + t.Port, 1, "admin", "pw");
                // RemoveUser posts faceId as a single form field to /person/delete at the host and
                // port taken from the address string.
                Assert.Equal("{\"code\":0}", sdk.RemoveUser("p9"));
                t.Wait();
                Assert.Equal("/person/delete", t.Path);
                Assert.Equal("faceId=p9", t.Body);
            }
        }

        [Fact]
        public void YHTFaceSDKDeletesAllUsersWithBasicAuth()
        {
            using (var t = new Terminal("{\"code\":200}"))
            {
                // The Authorization header is HTTP Basic, built from the user and password given
                // to the constructor. The JSON body sets the delete-all check to 1.
                Assert.Equal("{\"code\":200}", new Framework.Common.YHT.YHT_FaceSDK(t.Address, t.Port, "a", "b").DeleteAllUser());
                t.Wait();
                Assert.Equal("/action/DeleteAllPerson", t.Path);
                Assert.Equal("Basic YTpi", t.Authorization);
                Assert.Equal(1, (int)JObject.Parse(t.Body)["info"]["DeleteAllPersonCheck"]);
            }
        }

        [Fact]
        public void RLWQHSDKOpensTheDoorWithAGet()
        {
            using (var t = new Terminal("ok"))
            {
                // A plain GET to /api/openwe. The answer is returned as is, even when it is not
                // JSON.
                Assert.Equal("ok", new Framework.Common.FaceSdk.WQH.RLWQHSDK(t.Address, t.Port, "pw").OpenDoorControl());
                t.Wait();
                Assert.Equal("GET", t.Method);
                Assert.Equal("/api/openwe", t.Path);
            }
        }

        // Error paths: a terminal that fails comes back as each wrapper's own error shape,
        // never as an exception.
        [Fact]
        public void FailingTerminalsComeBackAsEachWrappersErrorShape()
        {
            // Nothing listens on this port, so every connection below is refused.
            int port = PlatformServer.FreePort();
            // Each wrapper turns the refusal into its own answer. KFSDK gives success false, JLSDK
            // gives Code 0, RLLCSDK and RLYFSDK give -1, and RLWQHSDK gives an empty string.
            Assert.False((bool)JObject.Parse(new Framework.Common.KFSDK.KFSDK("127.0.0.1", port, "").MopenDoorControl("1"))["success"]);
            Assert.Equal(0, (int)JObject.Parse(new Framework.Common.JLSDK.JLSDK("127.0.0.1", port, "").Mdelete("s", "p"))["Code"]);
            Assert.Equal(-1, (int)JObject.Parse(new Framework.Common.RLLC.RLLCSDK("127.0.0.1", port, "").MopenDoorControl("1"))["status"]);
            Assert.Equal(-1, (int)JObject.Parse(new Framework.Common.RLYF.RLYFSDK("127.0.0.1", port, "").MSgetDeviceKey())["result"]);
            Assert.Equal("", new Framework.Common.FaceSdk.WQH.RLWQHSDK("127.0.0.1", port, "").OpenDoorControl());
            // YHT_FaceSDK is checked against a terminal that answers with status 500. The error
            // status, and not a refused connection, has to give the empty string.
            using (var t = new Terminal("busy", 500))
            {
                Assert.Equal("", new Framework.Common.YHT.YHT_FaceSDK(t.Address, t.Port, "a", "b").DeleteAllUser());
            }
        }

        /// <summary>A camera driver as a vendor writes one on CameraBase: it records the gate commands.</summary>
        private sealed class RecordingCamera : CameraBase
        {
            /// <summary>
            /// Each gate command is recorded as "channel,lane,command".
            /// </summary>
            public readonly List<string> Gate = new List<string>();
            /// <summary>
            /// Returned by WhiteListOpenGate: true tells CameraBase that this driver takes the gate
            /// command over.
            /// </summary>
            public bool TakesGate;
            public override bool WhiteListOpenGate(string ip, string deviceno) { return TakesGate; }
            public override void RemoteControlRoadGate(uint channel, byte laneno, byte command) { Gate.Add(channel + "," + laneno + "," + command); }
            /// <summary>
            /// The remaining overrides return fixed values and record nothing.
            /// </summary>
            public override bool Initialize() { return true; }
            public override bool Connect() { return true; }
            public override void DisConnect() { }
            public override bool CheckStatus() { return true; }
            public override bool ForceTrigger() { return false; }
            public override bool RealplayVideo(IntPtr hPlayWnd) { return false; }
            public override void StopRealPlay() { }
            public override bool IsRealPlaying() { return false; }
            public override bool CapturePicture(string imgpath) { return false; }
            public override bool SetVideoTime() { return false; }
            public override bool SetOfflinePlateNumber(string plateNumber, DateTime limitbegin, DateTime limitEnd) { return false; }
            public override bool SetOfflinePlateNumber(Dictionary<string, DateTime> platenumberInfo) { return false; }
            public override bool ClearOfflinePlateNumber() { return false; }
            public override float CompareFeat(byte[] source, byte[] target) { return 0; }
        }

        // A plate on CameraBase's open-gate list opens the gate (or leaves it to a driver that
        // takes it over) and goes no further; any other plate is handed on to the listener.
        [Fact]
        public void CameraOpensForListedPlatesAndHandsOnTheRest()
        {
            var camera = new RecordingCamera();
            var raised = new List<string>();
            camera.OnCarTrigger_EventHandler += p => raised.Add(p.LicenseNum);
            // This plate is expected on CameraBase's open-gate list. With TakesGate false, the
            // base class opens the gate itself through RemoteControlRoadGate(1, 1, 1), and the
            // plate is not raised.
            camera.OnCarTrigger(new PlateResult { LicenseNum = "京A1X007", Ip = "127.0.0.1" });
            // Not on the list, so the plate is raised to OnCarTrigger_EventHandler and no gate
            // command is sent.
            camera.OnCarTrigger(new PlateResult { LicenseNum = "京A1X999", Ip = "127.0.0.1" });
            camera.TakesGate = true;
            // Also listed, but now the driver takes the gate over. No command is recorded and
            // nothing is raised.
            camera.OnCarTrigger(new PlateResult { LicenseNum = "京A1X008", Ip = "127.0.0.1" });

            // Hence one gate command in total, from the first plate, and one raised plate, the
            // unlisted one.
            Assert.Equal(new[] { "1,1,1" }, camera.Gate);
            Assert.Equal(new[] { "京A1X999" }, raised);
        }
    }
}
