/*
 * Callback delegate handed the SpinBuyButton being shown; it returns nothing.
 */
using UnityEngine;

public delegate void SpinBuyButtonOnShowCallback(SpinBuyButton button);
