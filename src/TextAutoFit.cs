/*
 * Shrinks a UI Text's font size one step at a time until its preferred width fits its rect, or
 * grows it back toward its starting size when there is room. It runs again whenever the text
 * string changes.
 */
using UnityEngine;
using UnityEngine.UI;

//used for fitting text that's not stable to it's container which may be differently sized depending on language
public class TextAutoFit : MonoBehaviour
{
    public Text target;
    int startSize;
    string startText;
    RectTransform rect;
    void Start()
    {
        startSize = target.fontSize;
        rect = target.rectTransform;
        startText = target.text;
        CheckSize();
    }
    void Update()
    {
        if (target.text != startText)
        {
            startText = target.text;
            CheckSize();
        }
    }
    void CheckSize()
    {
        float width = LayoutUtility.GetPreferredWidth(rect);
        float targetWidth = rect.rect.width;

        bool run = false;

        while (width > targetWidth)
        {
            target.fontSize -= 1;
            width = LayoutUtility.GetPreferredWidth(rect);
            targetWidth = rect.rect.width;
            run = true;
            if (target.fontSize == 0)
            {
                return;
            }
        }
        // A font that had to shrink stays at that size; growing is only tried when the text
        // already fitted.
        if (run)
        {
            return;
        }

        while (width < targetWidth)
        {            
            target.fontSize += 1;
            width = LayoutUtility.GetPreferredWidth(rect);
            targetWidth = rect.rect.width;
            run = true;
            // The font never grows past the size read in Start.
            if (target.fontSize >= startSize)
            {
                target.fontSize = startSize;
                return;
            }
        }

        // Growth stops at the first size that no longer fits, so one step back keeps the last size
        // that fit; for example, if 13 overflows, 12 is kept.
        if (run)
        {
            target.fontSize -= 1;
        }
    }
}
