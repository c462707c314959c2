// Stand-in for the Coherent UI renderer (an HTML renderer for Unity), not a renderer: nothing is
// drawn. CoherentUIView is the component that shows a page: on the frame after its Page is set it
// loads the page when the page's file exists (coui://x maps to Application.dataPath/x, file: URLs
// to their file, any other text is a file path; a ?query or #part is left out), creates its View,
// raises OnViewCreated (once per View) then OnReadyForBindings; when the file is missing it says so
// in the log and has no live page.
// The page's script is played by typed lines (one handler for every view):
//   page <view name|*> event <Name> [values]   e.g. page * event ViewReady
//   page <view name|*> call <Name> [values]    e.g. page GUI call msgToApp 49 {"user":3}
// Values are split on spaces; a JSON object or array and a "quoted" string are one value each; a
// last string parameter takes the rest of the line as it is (see PageValues).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Coherent.UI;
using UnityEngine;

// The component is in the global namespace, as the callers name it without Coherent.UI.
public partial class CoherentUIView : MonoBehaviour
{
    public enum CoherentViewInputState { InputEnabled, InputDisabled }
    public delegate void ViewCreatedHandler(View pView);
    public delegate void ReadyForBindingsHandler(int pFrameId, string pPath, bool pIsMainFrame);

    private static readonly List<CoherentUIView> sViews = new List<CoherentUIView>();
    private static Func<string, bool> sInputHandler;

    private string mPage;
    private bool mLoadPending;

    public event ViewCreatedHandler OnViewCreated;
    public event ReadyForBindingsHandler OnReadyForBindings;

    /// <summary>The page's address: setting it loads that page on the next frame.</summary>
    public string Page { get { return mPage; } set { mPage = value; mLoadPending = true; } }
    public View View { get; private set; }
    /// <summary>The file of the page shown, or null when no page is live.</summary>
    public string PageFile { get; private set; }
    public bool HasPage { get { return View != null && PageFile != null; } }

    public bool IsTransparent { get; set; }
    public bool SupportClickThrough { get; set; }
    public float ClickThroughAlphaThreshold { get; set; }
    public bool ClickToFocus { get; set; }
    public bool ReceivesInput { get; set; } = true;
    public CoherentViewInputState InputState { get; set; } = CoherentViewInputState.InputEnabled;
    public bool FlipY { get; set; }
    public int Width { get; private set; } = 1024;
    public int Height { get; private set; } = 512;

    public void Resize(int pWidth, int pHeight) { Width = pWidth; Height = pHeight; }

    /// <summary>Loads the page again on the next frame (nothing is cached here).</summary>
    public void Reload(bool pIgnoreCache) { mLoadPending = true; }

    /// <summary>Ends the View and its page; setting Page again makes a new View.</summary>
    public void DestroyView()
    {
        View?.clearBindings();
        View = null;
        PageFile = null;
        mLoadPending = false;
    }

    /// <summary>
    /// What the page's script of the view of this name ("*": every view with a live page) sends:
    /// "event Name values" or "call Name values". False, with a line in the log, when nothing took it.
    /// </summary>
    public static bool PageSends(string pViewName, string pLine)
    {
        var lMatch = Regex.Match(pLine ?? "", @"^\s*(event|call)\s+(\S+)\s*(.*)$", RegexOptions.Singleline);
        if (!lMatch.Success)
        {
            Debug.LogWarning("Coherent UI: a page sends 'page <view|*> event <Name> [values]' or 'page <view|*> call <Name> [values]', not: " + pLine);
            return false;
        }
        string lKind = lMatch.Groups[1].Value, lName = lMatch.Groups[2].Value, lValues = lMatch.Groups[3].Value;
        var lViews = sViews.Where(v => v && (pViewName == "*" ? v.HasPage : v.name == pViewName)).ToList();
        if (pViewName == "*") lViews = lViews.Where(v => lKind == "call" ? v.View.isBound(lName, false) : v.View.isRegistered(lName, false)).ToList();
        if (lViews.Count == 0)
        {
            Debug.LogWarning("Coherent UI: no view " + (pViewName == "*" ? "with a page that takes " + lKind + " " + lName : "named " + pViewName));
            return false;
        }
        bool lTaken = false;
        foreach (var lView in lViews)
        {
            if (lView.View == null) Debug.LogWarning("Coherent UI: view " + lView.name + " has no page to send " + lKind + " " + lName);
            else lTaken |= lView.View.pageSends(lKind, lName, lValues);
        }
        return lTaken;
    }

    /// <summary>The file that a page's address names, or null when it names no file.</summary>
    public static string ResolvePage(string pUrl)
    {
        if (string.IsNullOrEmpty(pUrl)) return null;
        string lPath = pUrl.Trim();
        int lCut = lPath.IndexOfAny(new[] { '?', '#' });
        if (lCut >= 0) lPath = lPath.Substring(0, lCut);
        if (lPath.StartsWith("coui://", StringComparison.OrdinalIgnoreCase))
            return Application.dataPath + "/" + Uri.UnescapeDataString(lPath.Substring(7)).Replace('\\', '/').TrimStart('/');
        if (lPath.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            return Uri.TryCreate(lPath, UriKind.Absolute, out Uri lUri) ? lUri.LocalPath : null;
        if (Regex.IsMatch(lPath, @"^[A-Za-z][A-Za-z0-9+.-]+://")) return null;
        return lPath.Replace('\\', '/');
    }

    private void Awake()
    {
        // One typed-line handler for every view; Engine.Reset drops it and ends every view, so
        // the first view after that adds a new one (a handler that is not the current one passes).
        sViews.RemoveAll(v => !v);
        if (sViews.Count == 0)
        {
            Func<string, bool> lHandler = null;
            lHandler = pLine => lHandler == sInputHandler && handleLine(pLine);
            sInputHandler = lHandler;
            Engine.AddInputHandler(lHandler);
        }
        sViews.Add(this);
    }

    private void Update()
    {
        if (mLoadPending) load();
    }

    private void OnDestroy()
    {
        DestroyView();
        sViews.Remove(this);
    }

    private void load()
    {
        mLoadPending = false;
        string lFile = ResolvePage(mPage);
        if (lFile == null || !File.Exists(lFile))
        {
            View?.clearBindings();
            PageFile = null;
            Debug.LogWarning("Coherent UI: page not found: " + (lFile ?? mPage));
            return;
        }
        bool lCreated = View == null;
        if (lCreated) View = new View(this);
        View.clearBindings();
        PageFile = lFile;
        Debug.Log("Coherent UI: view " + name + " shows " + lFile);
        if (lCreated) OnViewCreated?.Invoke(View);
        OnReadyForBindings?.Invoke(0, mPage, true);
    }

    private static bool handleLine(string pLine)
    {
        var lMatch = Regex.Match(pLine, @"^\s*page\s+(\S+)\s*(.*)$", RegexOptions.Singleline);
        if (!lMatch.Success) return false;
        PageSends(lMatch.Groups[1].Value, lMatch.Groups[2].Value);
        return true;
    }
}
