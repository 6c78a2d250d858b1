/*
 * Contract for registering for push, checking that this is done, and switching push on or off with
 * a completion callback.
 */
using System;

public interface IPushHandler
{
    void RegisterForPush();
    bool IsDone();
    void UpdatePushState(bool isOn, Action callback);
}
