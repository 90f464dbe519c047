/*
 * Word-wrapping and fitting helpers for TextMesh. Wrapping measures the renderer bounds after each
 * word or chunk is appended, with the transform briefly unparented, unscaled and unrotated so the
 * bounds are in plain world units, then restores all three. The wrap strategy is the replaceable
 * LANG_PARSER, and AlignWords with a height also shrinks the text uniformly to fit. CreateTextMesh
 * builds a text object from a Resources font and can wrap it at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class TextMeshExtensions
{

    /// <summary>
    /// Defaults to space-separated wrapping; assign DoParseAsian for text without spaces.
    /// </summary>
    public static Action<TextMesh, float, string> LANG_PARSER = DoParseLatin;

    /// <summary>
    /// Characters that join the character before them, so they never start a line.
    /// </summary>
    private static char[] s_asianSep = { '，', '、', '。', '！', '？', '：', '一', '…' };
    /// <summary>
    /// Characters kept joined to their neighbours when grouping Latin runs.
    /// </summary>
    private static char[] s_latinNoBraker = { '(', ')', ':' };

    public static void AlignWords(this TextMesh tm, float width, float height)
    {
        AlignWords(tm, width);
        if (height > 0.0f)
        {
            AlignTextSize(tm, width, height);
        }
    }

    private static void AlignTextSize(TextMesh tm, float width, float height)
    {
        var tmpScale = tm.transform.localScale;
        var tmpParent = tm.transform.parent;
        tm.transform.parent = null;
        tm.transform.localScale = Vector3.one;
        var tmpRotation = tm.transform.rotation;
        tm.transform.rotation = Quaternion.identity;

        // Only an overflowing axis gets a new factor, and the smaller of the two goes to both x
        // and y. E.g. bounds 4 by 1, width 2, height 2, original scale 1: the width factor is 0.5,
        // height keeps 1, so x and y become 0.5. Text that fits is never enlarged, and z is
        // untouched.
        float finalHeightScale = tmpScale.y, finalWidthScale = tmpScale.x;
        bool scaleChanged = false;
        if (tm.renderer.bounds.size.y > height)
        {
            finalHeightScale = height / tm.renderer.bounds.size.y;
            scaleChanged = true;
        }
        if (tm.renderer.bounds.size.x > width)
        {
            finalWidthScale = width / tm.renderer.bounds.size.x;
            scaleChanged = true;
        }
        if (scaleChanged)
        {
            tmpScale.x = tmpScale.y = Mathf.Min(finalWidthScale, finalHeightScale);
        }
        tm.transform.rotation = tmpRotation;
        tm.transform.parent = tmpParent;
        tm.transform.localScale = tmpScale;
    }

    public static void AlignWords(this TextMesh tm, float width)
    {
        AlignWords(tm, width, string.Empty);
    }

    public static void AlignWords(this TextMesh tm, float width, string textOnEnter)
    {
        var tmpScale = tm.transform.localScale;
        var tmpParent = tm.transform.parent;
        tm.transform.parent = null;
        tm.transform.localScale = Vector3.one;
        var tmpRotation = tm.transform.rotation;
        tm.transform.rotation = Quaternion.identity;

        LANG_PARSER(tm, width, textOnEnter);
        tm.transform.rotation = tmpRotation;
        tm.transform.parent = tmpParent;
        tm.transform.localScale = tmpScale;
    }

    public static void DoParseLatin(TextMesh tm, float width, string textOnEnter)
    {
        // Greedy wrap: each word is appended to tm.text only to measure it; if the line stays
        // narrower than width it joins buffer after a space, otherwise it starts a new line
        // prefixed by textOnEnter and tm.text is reset to buffer. The first word never wraps, and
        // a single too-wide word still overflows.
        Queue<string> words = new Queue<string>(tm.text.Split(' '));
        tm.text = string.Empty;
        string buffer = string.Empty;
        if (words.Count > 0)
        {
            buffer = words.Dequeue();
            tm.text = buffer;
        }

        while (words.Count > 0)
        {
            string nextWord = words.Dequeue();
            tm.text += " " + nextWord;

            if (tm.renderer.bounds.size.x < width)
            {
                buffer += " " + nextWord;
            }
            else
            {
                buffer += "\n" + textOnEnter + nextWord;
                tm.text = buffer;
            }
        }
        tm.text = buffer;
    }

    public static void DoParseAsian(TextMesh tm, float width, string textOnEnter)
    {
        var src = tm.text;
        tm.text = string.Empty;
        string buffer = string.Empty;
        var strTmp = string.Empty;
        var len = src.Length;
        int idx = 0;
        int nIsFirstElement = 0;
        while (idx < len)
        {
            // Builds an unbreakable chunk: an Asian separator joins the character before it,
            // adjacent Latin letters or digits (codes below 255) stay together, as do no-break
            // characters. E.g. "ab，c" gives the chunks "ab，" and "c".
            strTmp = string.Empty + src[idx];
            //try to group against to latin
            while ((idx < len - 1) && (Array.IndexOf(s_asianSep, src[idx + 1]) >= 0
                || ((src[idx] < 255 && (Char.IsLetterOrDigit(src[idx])
                || Array.IndexOf(s_latinNoBraker, src[idx]) >= 0)) && (src[idx + 1] < 255 && Char.IsLetterOrDigit(src[idx + 1])))
                || (Array.IndexOf(s_latinNoBraker, src[idx + 1]) >= 0)))
            {
                strTmp += src[idx + 1];
                idx++;
            }
            tm.text += strTmp;

            // nIsFirstElement keeps the first chunk on the first line even if it alone is wider
            // than width.
            if (tm.renderer.bounds.size.x < width || nIsFirstElement == 0)
            {
                nIsFirstElement = 1;
                buffer += strTmp;
            }
            else
            {
                buffer += "\n" + textOnEnter + strTmp;
                tm.text = buffer;
            }
            idx++;
        }
        tm.text = buffer;
    }

    // Fades the text's material colour in from transparent to the given opacity.
    public static void FadeInOldWay(this TextMesh tm, float to = 1f, float time = 0.5f)
    {
        Color color = tm.renderer.material.color;
        color.a = 0f;
        tm.renderer.material.color = color;
        color.a = to;
        tm.GetActionManager().RunAction(Actions.TintTo.Create(time, color), tm.gameObject);
    }

    /// <summary>
    /// Tints from the current colour to the same RGB with alpha 0 over time.
    /// </summary>
    public static void FadeOutOldWay(this TextMesh tm, float time = 0.5f)
    {
        Color color = tm.renderer.material.color;
        color.a = 0f;
        tm.GetActionManager().RunAction(Actions.TintTo.Create(time, color), tm.gameObject);
    }

    /// <summary>
    /// Returns null when the font is not found under gui/font/ in Resources. With format set, width
    /// 0 puts every word after the first on its own line, since the bounds are never narrower than
    /// 0.
    /// </summary>
    public static TextMesh CreateTextMesh(string text, string fontName, float fontSize, bool format, float width = 0f, string textOnEnter = "")
    {
        Font font = Resources.Load("gui/font/" + fontName) as Font;
        if (font == null)
        {
            return null;
        }

        var go = new GameObject("TextMeshObject");
        TextMesh tm = go.AddComponent<TextMesh>();
        go.transform.localPosition = new Vector3(0, 35, -30);
        tm.text = text;
        tm.font = font;
        tm.anchor = TextAnchor.MiddleCenter;
        tm.characterSize = fontSize;
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.castShadows = false;
        renderer.receiveShadows = false;
        renderer.sharedMaterial = tm.font.material;

        if (format)
        {
            AlignWords(tm, width, textOnEnter);
        }

        return tm;
    }
}
