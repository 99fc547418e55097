/*
 * Forwards a named event to the game manager; only "RetryGame" does anything.
 */
using System;
using UnityEngine;
using Event = UnityEngine.Event;
 
public class EventDispatcher : MonoBehaviour
{
    public void HandleEvent(string eventName)
    {
        if (eventName.Equals("RetryGame"))
        {
            GameManager_EventMaster.Instance.CallRetryEvent();
        }
        
    }
    
}
