/*
 * Hosts a WebSocketSharp server, shared through the lazily created Intance, and broadcasts
 * messages to every connected session. Start listens on the given port on all addresses and
 * registers the behavior type under "/" plus serverName. It then starts a background thread that,
 * every ten seconds, gathers path tokens from each session's query string and raises
 * OnHostClientChecked with them. Both Send overloads encode UTF-8 and broadcast the bytes to all
 * sessions of all services, so Start must run first.
 */
using Framework.Common.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using WebSocketSharp.Server;

namespace Framework.Common
{
    /// <summary>
    /// WebSocket服务端
    /// </summary>
    public class WebSocketHolder
    {
        /// <summary>
        /// Receives the path tokens gathered from all sessions on each check pass.
        /// </summary>
        public delegate void HostClientChecked(List<string> pathlist);
        public event HostClientChecked OnHostClientChecked;
        /// <summary>
        /// websocket服务端
        /// </summary>
        private WebSocketServer _WebSocketServer = null;
        /// <summary>
        /// 静态实体
        /// </summary>
        private static WebSocketHolder _Intance = null;
        /// <summary>
        /// 单例实体
        /// </summary>
        public static WebSocketHolder Intance
        {
            get
            {
                // Created on first access, and the same instance is returned after that.
                if (_Intance == null)
                {
                    _Intance = new WebSocketHolder();
                }
                return _Intance;
            }
        }

        /// <summary>
        /// 开启webSocket服务端服务
        /// </summary>
        /// <typeparam name="TBehaviorWithNew"></typeparam>
        /// <param name="port">websocket服务端监听端口</param>
        /// <param name="behavior">websocket消息处理器</param>
        /// <param name="serverName">websocket服务端服务路径</param>
        public void Start<TBehaviorWithNew>(string ipaddress,int port, TBehaviorWithNew behavior, string serverName) where TBehaviorWithNew : WebSocketBehavior, new()
        {
            //自动监听所有地址，u端口的方式
            _WebSocketServer = new WebSocketServer(port);
            // The new() constraint lets the server create one behavior object for each connection.
            _WebSocketServer.AddWebSocketService<TBehaviorWithNew>("/" + serverName);
            _WebSocketServer.Start();

            Thread _ThreadCheckHosts = new Thread(DoCheckHostNum);
            _ThreadCheckHosts.IsBackground = true;
            _ThreadCheckHosts.Start();
        }

        private void DoCheckHostNum()
        {
            while (true)
            {
                // The loop ends only if the server field is null; Stop does not clear it.
                if (_WebSocketServer == null) { return; }

                List<string> relationPathList = new List<string>();
                foreach(var host in _WebSocketServer.WebSocketServices.Hosts)
                {
                    if (host.Sessions.Count <= 0) { continue; }

                    foreach (var session in host.Sessions.Sessions)
                    {
                        // Example: query "?paths=a_b" splits on '=' into "?paths" and "a_b", then
                        // "a_b" yields "a" and "b". An empty query gives one element and is
                        // skipped.
                        var keyValList = session.Context.RequestUri.Query.Split('=');
                        if(keyValList.Length<2) { continue; }

                        var paths = keyValList[1].Split('_');
                        foreach (var path in paths)
                        {
                            relationPathList.Add(path);
                        }
                    }                    
                }

                // An empty result is never raised, and duplicate tokens from different sessions
                // are kept.
                if (relationPathList.Count > 0)
                {
                    if (OnHostClientChecked != null)
                    {
                        OnHostClientChecked(relationPathList);
                    }
                }
                Thread.Sleep(1000 * 10);
            }            
        }
        

        /// <summary>
        /// 关闭websocket服务
        /// </summary>
        public void Stop()
        {
            // Calling this before Start does nothing.
            if (_WebSocketServer != null)
            {
                _WebSocketServer.Stop();
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg">待发送的消息内容</param>
        public void Send(string msg)
        {
            //广播字节消息
            byte[] bt = Encoding.UTF8.GetBytes(msg);
            //广播字节消息，发送型json数据格式的字符串
            foreach (var host in _WebSocketServer.WebSocketServices.Hosts)
            {                
                // Sent as a binary frame to every session of this service.
                host.Sessions.Broadcast(bt);
            }
        }


        /// <summary>
        /// 对象信息发送
        /// </summary>
        /// <param name="model"></param>
        public void Send(PlatformMqttReModel model)
        {
            try
            {
                // Serialization or broadcast failures are logged here, while the string overload
                // lets them propagate.
                string msg = global::Common.Utilities.Helpers.JsonHelper.GetJsonString(model);
                //广播字节消息
                byte[] bt = Encoding.UTF8.GetBytes(msg);
                //广播字节消息，发送型json数据格式的字符串
                foreach (var host in _WebSocketServer.WebSocketServices.Hosts)
                {
                    host.Sessions.Broadcast(bt);
                }
            }
            catch(Exception ex)
            {
                global::Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }
        }
    }
}
