// Stand-in for Unity's sample script SignalSender: sends each receiver its action by SendMessage, after its delay.
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SignalSender
{
    [Serializable]
    public class ReceiverItem
    {
        public GameObject receiver;
        public string receiverPath;
        public string action = "OnSignal";
        public float delay;

        public IEnumerator SendWithDelay()
        {
            yield return new WaitForSeconds(delay);
            if (receiver)
            {
                receiver.SendMessage(action);
            }
        }
    }

    public ReceiverItem[] receivers = new ReceiverItem[0];

    // Points the receivers named by a path at the children of the object that sends.
    public void CheckReceiver(Transform owner)
    {
        foreach (ReceiverItem item in receivers)
        {
            if (!string.IsNullOrEmpty(item.receiverPath))
            {
                item.receiver = owner.FindChild(item.receiverPath).gameObject;
            }
        }
    }

    public void SendSignals(MonoBehaviour sender)
    {
        foreach (ReceiverItem item in receivers)
        {
            sender.StartCoroutine(item.SendWithDelay());
        }
    }
}
