// Stand-in for the Helpshift SDK's HelpshiftSdk: the support-chat client; opening the conversation reads its unread messages.
using System.Collections.Generic;
using UnityEngine;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        static HelpshiftSdk instance;
        int notificationCount;

        public static HelpshiftSdk getInstance()
        {
            if (instance == null) instance = new HelpshiftSdk();
            return instance;
        }

        /// <summary>
        /// Only logs here, whereas the real SDK initialises itself with these keys and config.
        /// </summary>
        public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
        {
            Debug.Log("[Helpshift] install " + appId + "@" + domainName);
        }

        public void showConversation(Dictionary<string, object> config)
        {
            notificationCount = 0;
            Debug.Log("[Helpshift] showConversation");
        }

        public void showFAQs(Dictionary<string, object> config)
        {
            Debug.Log("[Helpshift] showFAQs");
        }

        public int getNotificationCount(bool isAsync)
        {
            return notificationCount;
        }
    }
}
