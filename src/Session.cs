/*
 * A client session: shard number and session key, stamped on creation with the running app's
 * version.
 */
using UnityEngine;

public class Session
{
    public int shardNum;
    public string sessionKey;
    public string appVersion;

    public static Session Create(int shardNum, string sessionKey)
    {
        return new Session { shardNum = shardNum, sessionKey = sessionKey, appVersion = Application.version };
    }
}
