/*
 * Maps the Cursors values to textures set in the inspector and applies the matching hardware
 * cursor. Initialize must run only once, since Dictionary.Add throws on a second fill, and it ends
 * by showing the normal cursor.
 */
using System.Collections.Generic;
using UnityEngine;

public class CursorSetting : MonoBehaviour
{
    public static CursorSetting instance;
    public Texture2D Normal;
    public Texture2D NoWorkers;
    public Texture2D GetResources;
    public Texture2D OnWork;
    public Texture2D NoWay;
    public Texture2D Interacctive;
    /// <summary>
    /// Never assigned, so it keeps its default, CursorMode.Auto.
    /// </summary>
    private CursorMode cursorMode;
    private Dictionary<Cursors, Texture2D> dict = new Dictionary<Cursors, Texture2D>();

    public enum Cursors
    {
        Normal,
        NoWorkers,
        GetResources,
        OnWork,
        NoWay,
        Interactive
    }

    public void Initialize()
    {
        instance = this;
        SetupDict();
        SetNecessaryCursor(Cursors.Normal);
    }

    private void SetupDict()
    {
        dict.Add(Cursors.Normal, Normal);
        dict.Add(Cursors.NoWorkers, NoWorkers);
        dict.Add(Cursors.GetResources, GetResources);
        dict.Add(Cursors.OnWork, OnWork);
        dict.Add(Cursors.NoWay, NoWay);
        dict.Add(Cursors.Interactive, Interacctive);
    }

    public void SetNecessaryCursor(Cursors cursor)
    {
        // With no active profile the normal texture is used; with a profile whose cursor option is
        // off the system cursor is restored instead.
        if (Persistent.activeProfile != null)
        {
            if (Persistent.activeProfile.options.cursor)
            {
                // Vector2.zero puts the hotspot at the texture's top-left corner.
                Cursor.SetCursor(dict[cursor], Vector2.zero, cursorMode);
            } else
            {
                SetDefoultCursor();
            }
        } else
        {
            Cursor.SetCursor(dict[Cursors.Normal], Vector2.zero, cursorMode);
        }
    }

    public void SetDefoultCursor()
    {
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
    }
}
