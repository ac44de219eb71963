/*
 * Adds nothing to the Android layer, so classes derived from this one get its purchase bridge.
 */
using UnityEngine;

public abstract class InAppCore : InAppAndroid
{
}
