/*
 * Queues broadcast messages and plays them one at a time on the attached label. Each message is an
 * enumerator that Update steps once per frame, so playback pauses and the renderer is hidden while
 * the queue is empty, a battle record is playing, or the chat UI is open. When a message's
 * enumerator finishes, it is dequeued, and the next one starts on the following frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BroadcastMobile : MonoBehaviour
{
    private const float MaxDisplayTime = 5f;

    private const float MinDisplayTime = 2f;

    private Queue<IEnumerator> m_info = new Queue<IEnumerator>();

    private MWSuperLabel m_text;

    public string Text
    {
        set
        {
            this.m_text.text = value;
        }
    }

    private void Awake()
    {
        this.m_text = base.GetComponent<MWSuperLabel>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (this.m_info.Count == 0 || BattleRecord.m_isPlaying || Globals.Instance.GUIManagerMobile.GetUI<UI_Chat>("UI_Chat") != null)
        {
            base.renderer.enabled = false;
            return;
        }
        base.renderer.enabled = true;
        IEnumerator enumerator = this.m_info.Peek();
        // Advances only the head message by one step; timing therefore counts only frames in which
        // nothing blocks playback.
        if (!enumerator.MoveNext())
        {
            this.m_info.Dequeue();
        }
    }

    public void ShowBroadcast(string str)
    {
        this.m_info.Enqueue(this.DoShowBroadcast(str));
    }

    private IEnumerator DoShowBroadcast(string str)
    {
        this.m_text.Text = GUIColors.C5 + str;
        float width = this.m_text.TotalWidth;
        float startx = 0f;
        // Text wider than the screen starts shifted right by the excess.
        if (width < MWGUIManagerMobile.ScreenSize.x)
        {
            startx = 0f;
        }
        else
        {
            startx = width - MWGUIManagerMobile.ScreenSize.x;
        }
        this.m_text.transform.localPosition = new Vector3(startx, 192f, MWGUIManagerMobile.m_guiz_Broadcast);
        // Holds the text still for two seconds before scrolling.
        float timer = 2f;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        Vector3 pos = this.m_text.transform.localPosition;
        // Scrolls left at 200 units per second until the text's right end passes the left edge;
        // with width 300 and half-screen width 480, it stops once x falls below -780.
        while (pos.x + width > -MWGUIManagerMobile.ScreenHalfSize.x)
        {
            pos.x -= 200f * Time.deltaTime;
            this.m_text.transform.localPosition = pos;
            yield return null;
        }
        yield break;
    }
}
