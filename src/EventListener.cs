/*
 * Declares a callback type receiving a single EventListenerArgs value.
 */
using UnityEngine;

public delegate void EventListener(EventListenerArgs e);
