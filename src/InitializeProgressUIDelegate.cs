using System;

/// <summary>
/// What a startup entry may change on the title UI: the sub-title line and the progress bar.
/// </summary>
public class InitializeProgressUIDelegate
{
    private readonly Action<string> subTitle;
    private readonly Action<float> progressValue;

    public InitializeProgressUIDelegate(Action<string> subTitle, Action<float> progressValue)
    {
        this.subTitle = subTitle;
        this.progressValue = progressValue;
    }

    public void SetSubTitle(string text)
    {
        subTitle(text);
    }

    public void SetProgressValue(float value)
    {
        progressValue(value);
    }
}
