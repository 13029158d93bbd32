/*
 * Switches a CanvasGroup fully on or off: Show makes it opaque, interactive and raycast-blocking,
 * and Hide makes it transparent so touches pass through.
 */
using UnityEngine;

public static class CanvasGroupExtensions
{

    public static void Show(this CanvasGroup c)
    {
        c.alpha = 1.0f;
        c.interactable = true;
        c.blocksRaycasts = true;
    }

    public static void Hide(this CanvasGroup c)
    {
        c.alpha = 0.0f;
        c.interactable = false;
        c.blocksRaycasts = false;
    }

}
