/*
 * Keeps a WebSocketSharp client connected to one URL and reconnects it when the link drops. Init
 * starts a background loop that calls Connect whenever no open connection is recorded, then waits
 * ten seconds. Connect tears down the previous socket and connect thread and starts DoConnect on a
 * new background thread, which builds the socket, wires the handlers and connects. The open and
 * close handlers set IsConnect, which the loop and both send methods read. Incoming data goes to
 * OnMessageArrived as UTF-8 text, and state changes go to OnConnectStateChanged_EventHandle.
 * Nothing connects until Init is called.
 */
using System;
using System.Text;
using System.Threading;
using WebSocketSharp;

namespace Framework.Common
{
    /// <summary>
    /// WebSocket客户端
    /// </summary>
    public class WebSocketClient
    {
        /// <summary>
        /// Passed to every new WebSocket that DoConnect creates.
        /// </summary>
        private string _SocketUrl = "";
        private WebSocket websocket = null;
        /// <summary>
        /// True only between the open and close handlers, so the first loop pass always starts a
        /// connection.
        /// </summary>
        private bool IsConnect = false;
        /// <summary>
        /// Set by DisConnect to stop the loop from reconnecting, and cleared again at the start of
        /// DoConnect.
        /// </summary>
        private bool IsClosed = false;
        /// <summary>
        /// Thread running the latest DoConnect, kept so the next Connect can abort it before
        /// starting another.
        /// </summary>
        private Thread _ThreadConn = null;

        /// <summary>
        /// Raised with true on open, and with false on close or when a connect attempt throws.
        /// </summary>
        public event ConnectStateChangedEvent OnConnectStateChanged_EventHandle;
        
        /// <summary>
        /// client构造方法
        /// </summary>
        /// <param name="url">WebSocket服务端链接地址如：ws://127.0.0.1:9999/Game，ws是固定前缀，127.0.0.1是，ip地址，9999是端口，Game是服务后缀</param>
        public WebSocketClient(string url)
        {
            _SocketUrl = url;            
        }

        /// <summary>
        /// 初始化，启动链接
        /// </summary>
        public void Init()
        {
            // The first connection attempt happens on this thread's first pass, not here; a
            // background thread does not keep the process alive.
            Thread td = new Thread(CheckStatus);
            td.IsBackground = true;
            td.Start();
        }
        /// <summary>
        /// 死循环检查连接状态
        /// </summary>
        private void CheckStatus()
        {
            while (true)
            {
                // After DisConnect, the loop only polls each second until IsClosed is cleared.
                if (IsClosed)
                {
                    Thread.Sleep(1000);
                    continue;
                }
                // Example: the link closes at second 3 of a ten-second wait, and the next pass
                // reconnects about 7 seconds later.
                if (!IsConnect)
                {
                    Connect();
                }
                Thread.Sleep(10000);
            }
        }

        /// <summary>
        /// 重新链接
        /// </summary>
        private void Connect()
        {
            try
            {
                // The previous socket and connect thread are cleared first, so the fields hold at
                // most one of each.
                if(websocket !=null)
                {
                    websocket.Close();
                    websocket = null;
                }
                    
                if(_ThreadConn !=null)
                {
                    _ThreadConn.Abort();
                    _ThreadConn = null;
                }
            }
            catch(Exception ex)
            {
                // A teardown failure is only logged, and the new attempt below still runs.
                global::Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
            }
            
            // This is still non-null only if teardown threw before clearing it.
            if(_ThreadConn == null)
            {
                _ThreadConn = new Thread(DoConnect);
                _ThreadConn.IsBackground = true;
                _ThreadConn.Start();
            }
        }

        /// <summary>
        /// 主动关闭websocket客户端
        /// </summary>
        public void DisConnect()
        {
            // The flag is set before closing, so the close handler's false state does not trigger
            // a reconnect.
            IsClosed = true; 
            if(websocket!=null)
            {
                websocket.Close();
            }
        }

        /// <summary>
        /// 方法销毁时，关闭websocket客户端
        /// </summary>
        ~WebSocketClient()
        {
            try
            {
                // Errors are swallowed because a finalizer must not throw.
                DisConnect();
            }
            catch { }
        }

        #region 接收消息事件
        /// <summary>
        /// 客户端和服务端连接建立的方法
        /// </summary>
        private void DoConnect()
        {
            try
            {
                IsClosed = false;
                websocket = new WebSocket(_SocketUrl);
                websocket.OnOpen += Websocket_OnOpen;
                websocket.OnClose += Websocket_OnClose;
                websocket.OnError += Websocket_OnError;
                websocket.OnMessage += Websocket_OnMessage;

                // IsConnect stays false here; Websocket_OnOpen sets it once the handshake
                // completes.
                websocket.Connect();
            }
            catch (Exception ex)
            {
                global::Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
                // A failed creation or handshake is reported to listeners as disconnected.
                IsConnect = false;
                if (OnConnectStateChanged_EventHandle != null) { OnConnectStateChanged_EventHandle(IsConnect); }
            }
        }

        public delegate void ConnectStateChangedEvent(bool connectState);


        public delegate void OnMessageArrivedEvent(string msg);
        /// <summary>
        /// 接收到Websocket消息
        /// </summary>
        public event OnMessageArrivedEvent OnMessageArrived;
        /// <summary>
        /// 接收websocket服务端消息信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Websocket_OnMessage(object sender, MessageEventArgs e)
        {
            // Only RawData is read, and it is decoded as UTF-8 for every frame.
            if (e.RawData != null)
            {
                string Data = Encoding.UTF8.GetString(e.RawData);
                if (OnMessageArrived != null)
                {
                    OnMessageArrived(Data);
                }
            }
        }

        #endregion


        private void Websocket_OnError(object sender, ErrorEventArgs e)
        {
            global::Common.Utilities.Helpers.LogerHelper.Loger.Error(e);
        }


        /// <summary>
        /// 链接关闭时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Websocket_OnClose(object sender, CloseEventArgs e)
        {
            // The loop sees this on its next pass and reconnects unless DisConnect was called.
            IsConnect = false;
            if (OnConnectStateChanged_EventHandle != null) { OnConnectStateChanged_EventHandle(IsConnect); }
            global::Common.Utilities.Helpers.LogerHelper.Loger.Error("WebSocketClient 连接失败:" + e.Reason);
        }
        /// <summary>
        /// 链接打开方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Websocket_OnOpen(object sender, EventArgs e)
        {
            IsConnect = true;
            if (OnConnectStateChanged_EventHandle != null) { OnConnectStateChanged_EventHandle(IsConnect); }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <returns></returns>
        /// <param name="msg">传输的数据</param>
        public bool SendData(string msg)
        {
            // Returns false without trying when no connection is open; the bytes go out as a
            // binary frame.
            if (!IsConnect) { return false; }
            try
            {
                byte[] byteMsg = Encoding.UTF8.GetBytes(msg);
                websocket.Send(byteMsg);
                return true;
            }
            catch (Exception ex)
            {
                global::Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 发送文本消息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SendMessage(string msg)
        {
            if (!IsConnect) { return false; }
            try
            {
                // Sent as a text frame, unlike SendData.
                websocket.Send(msg);
                return true;
            }
            catch (Exception ex)
            {
                global::Common.Utilities.Helpers.LogerHelper.Loger.Error(ex);
                return false;
            }
        }

    }
}
