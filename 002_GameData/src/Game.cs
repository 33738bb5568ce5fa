/*
 * Holds a process-wide trial flag that other code sets, and passes button purchase taps on to
 * whatever has subscribed to PurchaseClicked.
 */
using GameData;
using RalteNex;
using System;

public static class Game
{
    private static bool isTrial = false;
    public static event Action PurchaseClicked;

    public static bool IsTrial
    {
        get
        {
            return isTrial;
        }
    }

    public static void SetTrial(bool value)
    {
        isTrial = value;
    }

    public static void OnPurchaseTap(PPButtonBase button)
    {
        if (PurchaseClicked != null)
        {
            PurchaseClicked();
        }
    }
}
