// Stands in for BestHTTP's websocket client (BestHTTP.WebSocket.WebSocket): System.Net.WebSockets underneath, callbacks on the frame loop.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public Uri Uri { get; private set; }

        private readonly ClientWebSocket socket = new ClientWebSocket();
        private readonly object sendLock = new object();
        private Task sending = Task.CompletedTask;

        public WebSocket(Uri uri)
        {
            Uri = uri;
        }

        public void Open()
        {
            sending = Task.Run(Run);
        }

        public void Send(string message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            Then(() => socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None));
        }

        public void Close()
        {
            Then(() => socket.State == WebSocketState.Open ? socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None) : Task.CompletedTask);
        }

        // Sends go out one after another, after the connection is made.
        private void Then(Func<Task> work)
        {
            lock (sendLock)
            {
                sending = sending.ContinueWith(async t =>
                {
                    try
                    {
                        await work();
                    }
                    catch (Exception ex)
                    {
                        EngineHost.Post(() => OnError?.Invoke(this, ex));
                    }
                }).Unwrap();
            }
        }

        private async Task Run()
        {
            try
            {
                await socket.ConnectAsync(Uri, CancellationToken.None);
            }
            catch (Exception ex)
            {
                EngineHost.Post(() => OnError?.Invoke(this, ex));
                return;
            }
            EngineHost.Post(() => OnOpen?.Invoke(this));
            _ = Task.Run(Receive);
        }

        private async Task Receive()
        {
            var buffer = new byte[8192];
            var text = new MemoryStream();
            try
            {
                while (true)
                {
                    WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = result.CloseStatusDescription;
                        EngineHost.Post(() => OnClosed?.Invoke(this, code, reason));
                        return;
                    }
                    // In this stub, binary frames are also appended here and handed to OnMessage
                    // as UTF-8 text; BestHTTP instead reports binary messages through its separate
                    // OnBinary callback.
                    text.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        string message = Encoding.UTF8.GetString(text.ToArray());
                        text.SetLength(0);
                        EngineHost.Post(() => OnMessage?.Invoke(this, message));
                    }
                }
            }
            catch (Exception ex)
            {
                EngineHost.Post(() => OnError?.Invoke(this, ex));
            }
        }
    }
}
