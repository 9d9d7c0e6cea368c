/*
 * Callback delegate that takes no arguments and returns a bool.
 */
using UnityEngine;

public delegate bool ElreviaActionSyncCallback();
