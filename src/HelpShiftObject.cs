/*
 * Keeps a property dictionary that is copied into each conversation request, so later AddProperty
 * calls don't change a conversation that is already shown. Init installs the SDK. RegisterForPush
 * only sets a flag.
 */
using System.Collections.Generic;
using Helpshift;

/// <summary>
/// Support chat and FAQ through the Helpshift SDK; properties added here go with each conversation
/// as custom metadata.
/// </summary>
public class HelpShiftObject
{
    public bool isPushRegistered = false;

    private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

    public void Init()
    {
        HelpshiftSdk.getInstance().install("helpshift-api-key", "support.example", "support-app-id", new Dictionary<string, object>());
    }

    public void AddProperty(string key, bool value)
    {
        properties[key] = value;
    }

    public void RegisterForPush()
    {
        isPushRegistered = true;
    }

    public void onShowConversationClick(string tag = null)
    {
        // A new dictionary is built from properties on each call, so the SDK gets a snapshot of
        // the current values as custom metadata.
        var config = new Dictionary<string, object>() { { "hs-custom-metadata", new Dictionary<string, object>(properties) } };
        // Without a tag, no hs-tags entry is sent.
        if (tag != null)
        {
            config["hs-tags"] = new string[] { tag };
        }
        HelpshiftSdk.getInstance().showConversation(config);
    }

    public void onShowFAQsClick()
    {
        HelpshiftSdk.getInstance().showFAQs(new Dictionary<string, object>());
    }
}
