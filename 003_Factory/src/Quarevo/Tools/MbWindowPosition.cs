/*
 * Moves, resizes, focuses and checks the application's own top-level window through Win32 calls.
 * Each public static method starts with MbWindowHandler.Get(), which enumerates top-level windows
 * and keeps the first one owned by the current process, so nothing is cached between calls.
 * SetCurrentWindowPosition places the window as topmost and then reads its rectangle back to
 * confirm the change. CheckCurrentWindowPosition compares the current rectangle with expected
 * values and calls SetCurrentWindowPosition on a mismatch. Positions and sizes are the outer
 * window rectangle in screen coordinates, as GetWindowRect reports it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

using Quarevo.Logger;


namespace Quarevo.Tools
{




/// <summary>
/// Only static members are public; the window lookup and the Win32 declarations stay inside this
/// class and its nested handler.
/// </summary>
public class MbWindowPosition
{
    //*******************************************************************
    [DllImport("user32.dll", EntryPoint="MoveWindow")]
    protected static extern int MoveWindow(IntPtr hwnd, int x, int y, int nWidth, int nHeight, int bRepaint);    
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, ExactSpelling=true)]
    protected static extern IntPtr GetActiveWindow();
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll", EntryPoint="SetWindowPos", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true)]
    protected static extern bool SetWindowPos(IntPtr hwnd, IntPtr insertAfter, int x, int y, int nWidth, int nHeight, int flags);    
    //*******************************************************************
    //*******************************************************************
    [DllImport("user32.dll", EntryPoint="SetFocus")]
    protected static extern IntPtr SetFocus(IntPtr hwnd);    
    //*******************************************************************
    //*******************************************************************
    [DllImport("user32.dll", EntryPoint="SetActiveWindow")]
    protected static extern IntPtr SetActiveWindow(IntPtr hwnd);    
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    protected static extern int GetWindowThreadProcessId(System.Runtime.InteropServices.HandleRef handle, out int processId);
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
    protected static extern bool EnumWindows( EnumWindowsProc callback, System.IntPtr extraData );
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    protected static extern int GetWindowTextLength(System.Runtime.InteropServices.HandleRef hWnd);
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll", CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    protected static extern int GetWindowText(System.Runtime.InteropServices.HandleRef hWnd, System.Text.StringBuilder lpString, int nMaxCount);
    //*******************************************************************

    //*******************************************************************
    [DllImport("kernel32.dll", CallingConvention=System.Runtime.InteropServices.CallingConvention.Winapi)]
    protected static extern uint GetLastError();
    //*******************************************************************

    //*******************************************************************
    [DllImport("user32.dll")]
    private static extern bool GetWindowRect(System.Runtime.InteropServices.HandleRef hWnd, out RECT lpRect);
    //*******************************************************************


    // Enumerate the windows of the application
    protected delegate bool EnumWindowsProc( System.IntPtr hWnd, System.IntPtr pParam );

    // Rectangle definition
    public struct RECT
    {
        /// <summary>
        /// Screen coordinates of the window's edges as filled by GetWindowRect; getRect turns them
        /// into width and height by subtraction.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }


    //*******************************************************************
    public static bool CheckCurrentWindowPosition( int pX, int pY, int pWidth, int pHeight )
    //*******************************************************************
    {
        // Stays false when no window of this process is found, when its rectangle cannot be read,
        // and on a mismatch, even if the repositioning below succeeds; a caller wanting a
        // confirmed result calls this again afterwards.
        bool lResult = false;
        MbWindowHandler lWindow = MbWindowHandler.Get();
        if (lWindow.isValid() == true)
        {
            string lTitle = lWindow.getTitle();
            int lX;
            int lY;
            int lWidth;
            int lHeight;
            // Check rectangle
            if (lWindow.getRect( out lX, out lY, out lWidth, out lHeight ) == true)
            {
                // Any single differing value counts as a mismatch; the comparison is exact, with
                // no tolerance.
                if ((lX != pX) || (lY != pY) || (lWidth != pWidth) || (lHeight != pHeight))
                {
                    MbLogger.LogError
                        ( "Check '" + lTitle + "' window position : wrong values"
                        + " - expected (" + pX + ", " + pY + ", " + pWidth + ", " + pHeight + ")"
                        + " vs retrieved (" + lX + ", " + lY + ", " + lWidth + ", " + lHeight + ")"
                        + " - retrying..."
                        );
                    // Update the window position
                    SetCurrentWindowPosition( pX, pY, pWidth, pHeight );
                }
                else
                {
                    // Success
                    lResult = true;
                }
            }
        }

        return lResult;
    }

    //*******************************************************************
    public static bool GetCurrentWindowPosition( out int pX, out int pY, out int pWidth, out int pHeight )
    //*******************************************************************
    {
        // When no window is found or the read fails, all four outputs are -1 and the result is
        // false, as set up in getRect.
        return MbWindowHandler.Get().getRect( out pX, out pY, out pWidth, out pHeight );
    }
    
    //*******************************************************************
    public static bool SetCurrentWindowPosition( int pX, int pY, int pWidth, int pHeight )
    //*******************************************************************
    {
        // A fresh lookup on each call, so the target is whichever window of this process
        // EnumWindows reaches first at that moment.
        MbWindowHandler lWindow = MbWindowHandler.Get();

        if (lWindow.isValid() == true)
        {
            string lTitle = lWindow.getTitle();

            // A SetWindowPos failure is logged with the Win32 error code in hex and returns before
            // focus and verification.
            if (lWindow.setRect(pX, pY, pWidth, pHeight) == false)
            {
                MbLogger.LogError ("Set '" + lTitle + "' window position : failed"
                                   + " - error 0x" + GetLastError().ToString("X"));
                return false;
            }

            // Set focus
            SetFocus(lWindow.getHandle());


            // Check the result
            bool lResult = false;
            // The window is read back after the move and only an exact match of all four values
            // returns true; a successful SetWindowPos result alone is not taken as proof.
            int lRetrievedX;
            int lRetrievedY;
            int lRetrievedWidth;
            int lRetrievedHeight;
            // Check rectangle
            if (lWindow.getRect(out lRetrievedX, out lRetrievedY, out lRetrievedWidth, out lRetrievedHeight) == true)
            {
                // Check position
                if ((lRetrievedX == pX) && (lRetrievedY == pY) && (lRetrievedWidth == pWidth) && (lRetrievedHeight == pHeight))
                {
                    lResult = true;
                    MbLogger.LogInfo
                        ( "Set '" + lTitle + "' window position : done"
                        + " (" + pX + ", " + pY + ", " + pWidth + ", " + pHeight + ")"
                        );
                }
                else
                {
                    // Logged when SetWindowPos reported success but the read-back rectangle
                    // differs from the request.
                    MbLogger.LogError
                        ( "Set '" + lTitle + "' window position : the method has no effect"
                        + " - expected (" + pX + ", " + pY + ", " + pWidth + ", " + pHeight + ")"
                        + " vs retrieved (" + lRetrievedX + ", " + lRetrievedY + ", " + lRetrievedWidth + ", " + lRetrievedHeight + ")"
                        );
                }
            }
            else
            {
                MbLogger.LogError ("Set '" + lTitle + "' window position : failed to check window position");
            }

            return lResult;
        }
        else
        {
            // Reached when no top-level window belongs to the current process.
            MbLogger.LogError ("Set window position : invalid window handle");
            return false;
        }
    }

    //*******************************************************************
    public static void SetNoActiveWindow()
    //*******************************************************************
    {
        // Passes a zero handle to SetActiveWindow rather than a window of this process.
        SetActiveWindow(System.IntPtr.Zero);
    }

    //*******************************************************************
    public static bool SetCurrentWindowFocus()
    //*******************************************************************
    {
        MbWindowHandler lWindow = MbWindowHandler.Get();

        if (lWindow.isValid() == true)
        {
            SetActiveWindow(lWindow.getHandle());
            // Set focus
            SetFocus(lWindow.getHandle());
            // Returns true whenever a window was found; the results of SetActiveWindow and
            // SetFocus are not checked.
            return true;
        }
        return false;
    }

    //*******************************************************************
protected class MbWindowHandler
    //*******************************************************************
    {
        /// <summary>
        /// Starts as a zero handle, which isValid treats as no window; enumWindowsCallBack replaces
        /// it with the first window of this process.
        /// </summary>
        private System.Runtime.InteropServices.HandleRef mHandleRef;

        //*******************************************************************
        protected MbWindowHandler()
        //*******************************************************************
        {
            mHandleRef = new System.Runtime.InteropServices.HandleRef(this, System.IntPtr.Zero);
        }

        // Callback function for the enumeration of the windows of the application
        //*******************************************************************
        private bool enumWindowsCallBack(IntPtr pHandle, IntPtr pParam)
        //*******************************************************************
        {
            int lProcessId;
            System.Runtime.InteropServices.HandleRef lHandleRef;
            int lProcessId2 = Process.GetCurrentProcess().Id;

            // Get the process of the windows
            lHandleRef = new System.Runtime.InteropServices.HandleRef (this, pHandle);
            // GetWindowThreadProcessId fills lProcessId with the id of the process that created
            // the window.
            MbWindowPosition.GetWindowThreadProcessId(lHandleRef, out lProcessId);

            // If the process is the one of the application
            if (lProcessId == lProcessId2)
            {
                // Returning false stops EnumWindows, so the first window in enumeration order
                // owned by this process is the one kept, even when the process has several.
                mHandleRef = lHandleRef;
                // Stop enumeration
                return false;
            }

            // Returning true lets EnumWindows continue with the next top-level window.
            return true;
        }

        //*******************************************************************
        public static MbWindowHandler Get()
        //*******************************************************************
        {
            MbWindowHandler lWindowsHandler = new MbWindowHandler();
            // EnumWindows calls the callback synchronously for each top-level window, so the
            // handler is fully resolved when returned; if no window matches, its handle stays zero
            // and isValid is false.
            MbWindowPosition.EnumWindows(lWindowsHandler.enumWindowsCallBack,System.IntPtr.Zero);
            return lWindowsHandler;
        }
    
        //*******************************************************************
        public bool isValid()
        //*******************************************************************
        {
            if (getHandle() != System.IntPtr.Zero)
            {
                return true;
            }
            return false;
        }

        //*******************************************************************
        public System.IntPtr getHandle()
        //*******************************************************************
        {
            return mHandleRef.Handle;
        }

        //*******************************************************************
        public System.Runtime.InteropServices.HandleRef getHandleRef()
        //*******************************************************************
        {
            return mHandleRef;
        }

        //*******************************************************************
        public string getTitle()
        //*******************************************************************
        {
            // Returned unchanged when there is no valid window, so log messages still show a
            // placeholder title.
            string lTitle = "**undefined**";

            if (isValid() == true)
            {
                // The buffer capacity is twice the reported text length; GetWindowText copies at
                // most that many characters including the terminating null.
                System.Text.StringBuilder lTitleBuffer = new System.Text.StringBuilder((MbWindowPosition.GetWindowTextLength(getHandleRef())) * 2);
                MbWindowPosition.GetWindowText(getHandleRef(), lTitleBuffer, lTitleBuffer.Capacity);
                lTitle = lTitleBuffer.ToString();
            }

            return lTitle;
        }

        //*******************************************************************
        public bool getRect( out int pX, out int pY, out int pWidth, out int pHeight )
        //*******************************************************************
        {
            bool lResult = false;

            // Every out parameter must be assigned before returning, so any failure leaves all
            // four at -1.
            pX = -1;
            pY = -1;
            pWidth = -1;
            pHeight = -1;
            
            MbWindowPosition.RECT lRect;
            // GetWindowRect is only called for a valid handle; if it fails, the outputs stay at -1
            // and false is returned.
            if ((isValid() == true) && (MbWindowPosition.GetWindowRect(getHandleRef(), out lRect) == true))
            {
                lResult = true;
                pX = lRect.Left;
                pY = lRect.Top;
                // Width and height come from the edges: Left 100 and Right 900 give a width of
                // 800, and Top 50 and Bottom 650 give a height of 600.
                pWidth = lRect.Right - lRect.Left;
                pHeight = lRect.Bottom - lRect.Top;
            }

            return lResult;
        }

        //*******************************************************************
        public bool setRect( int pX, int pY, int pWidth, int pHeight )
        //*******************************************************************
        {
            if (isValid() == true)
            {
                // HWND_TOPMOST places the window above all non-topmost windows and keeps it there
                // even when it loses activation.
                System.IntPtr lInsertAfter = new System.IntPtr(-1); // HWND_TOPMOST
                // Options ("SWP_SHOWWINDOW")
                int lFlags = 0x0040; // Displays the window.

                // The width and height given here are the full outer size, matching what getRect
                // reports, so a set followed by a read compares the same numbers.
                return SetWindowPos(getHandle(),lInsertAfter,pX,pY,pWidth,pHeight,lFlags);
            }
            return false;
        }

    }
}

}
