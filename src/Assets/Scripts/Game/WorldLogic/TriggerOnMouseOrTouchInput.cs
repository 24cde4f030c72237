/*
 * Converts the first touch, or the left mouse button, into OnMouseOrTouchDown and OnMouseOrTouchUp
 * messages sent to this GameObject's own components. Touch input takes priority over the mouse
 * whenever a finger is down. ReceiverItem and SignalSender describe serializable lists of
 * receivers. Each receiver gets its own coroutine, which waits that receiver's delay and then
 * sends its named message if the receiver still exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ReceiverItem
{
    public GameObject receiver;
    public float delay;

    public string action = "OnSignal";

    public IEnumerator SendWithDelay(MonoBehaviour sender)
    {
        yield return new WaitForSeconds(delay);

        if (receiver)
            receiver.SendMessage(action);
    }
}

[System.Serializable]
public class SignalSender
{
    public ReceiverItem[] receivers;

    public void SendSignals(MonoBehaviour sender)
    {
        for (int i = 0; i < receivers.Length; ++i)
        {
            sender.StartCoroutine(receivers[i].SendWithDelay(sender));
        }
    }
}

public class TriggerOnMouseOrTouchInput : MonoBehaviour
{
    public SignalSender MouseOrTouchDownSignals;

    public SignalSender MouseOrTouchUpSignals;

    bool state;

    void Start()
    {

    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                SendMessage("OnMouseOrTouchDown");
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                SendMessage("OnMouseOrTouchUp");
            }
        }
        else if (!state && Input.GetMouseButtonDown(0))
        {
            SendMessage("OnMouseOrTouchDown");
            state = true;
        }
        else if (state && Input.GetMouseButtonUp(0))
        {
            SendMessage("OnMouseOrTouchUp");
            state = false;
        }
    }
}
