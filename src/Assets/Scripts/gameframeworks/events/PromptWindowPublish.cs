/*
 * Shared publisher named "promptw" that hands a message, a cancel flag and a callback to Notify as
 * the "prompt" event.
 */
using UnityEngine;

/// <summary>
/// 统一弹框消息。
/// </summary>
public class PromptWindowPublish : EventManager.Publisher
{
    private PromptWindowPublish() { }
    private static PromptWindowPublish m_promptWPub = new PromptWindowPublish();
    public static PromptWindowPublish Instance() { return m_promptWPub; }

    override public string Name { get { return "promptw"; } }

    /// <summary>
    /// 弹框通知
    /// </summary>
    public void NotifyPromptW(string mess, bool isCancel, System.Action action)
    {
        // This method never calls action itself. It only hands it to Notify.
        Notify("prompt", mess, isCancel, action);
    }
}
