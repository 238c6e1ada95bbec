/*
 * Declares a callback type taking a sender and PropertyListenerArgs.
 */
using UnityEngine;

public delegate void PropertyListener (object sender, PropertyListenerArgs e);
