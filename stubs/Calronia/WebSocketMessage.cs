// Stands in for the Calronia networking library's WebSocketMessage: the JSON envelope of one websocket message.
using Newtonsoft.Json.Linq;

namespace Calronia
{
    public class WebSocketMessage
    {
        public string cmd;
        public bool noti;
        public JObject data;
    }
}
