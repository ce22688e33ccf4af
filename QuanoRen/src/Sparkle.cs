using System;
using UnityEngine;
using System.Runtime.InteropServices;
using AOT;
using QuanoRen.Analytics;
using System.Collections.Generic;
using QuanoRen.UI;

/// <summary>
/// Bridge to the native SparkleUnity plugin: registers managed callbacks, initialises the updater
/// and re-raises its results as static C# events.
/// </summary>
public class Sparkle : MonoBehaviour
{
    // Event for when update is found
#pragma warning disable 0067
    public static event Action<string> OnUpdateFound;
    public static event Action OnUpdateCheckCompleted;
    public static event Action<string> OnUpdateError;
    public static event Action<string> OnUpdateReadyToInstall;
#pragma warning restore 0067

    //============================================================================
    // Delegates
    //============================================================================
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DidFindValidUpdate([MarshalAs(UnmanagedType.LPUTF8Str)]string version);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void WillDownloadUpdate([MarshalAs(UnmanagedType.LPUTF8Str)]string version);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DidDownloadUpdate([MarshalAs(UnmanagedType.LPUTF8Str)]string version);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void WillInstallUpdate([MarshalAs(UnmanagedType.LPUTF8Str)]string version);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void WillInstallUpdateOnQuit([MarshalAs(UnmanagedType.LPUTF8Str)]string version);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DidNotFindUpdate();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void DidAbortWithError([MarshalAs(UnmanagedType.LPUTF8Str)]string error);
    bool sparkleInitialized = false;
    /// <summary>
    /// Never set in the code here, so IsUpdateReady relies on the native query.
    /// </summary>
    bool _updateReadyOnQuit = false;

    //============================================================================
    // Callbacks
    //============================================================================
    #region Delegates
    static DidFindValidUpdate _didFindValidUpdate = null;

    static WillDownloadUpdate _willDownloadUpdate = null;

    static DidDownloadUpdate _didDownloadUpdate = null;

    static WillInstallUpdate _willInstallUpdate = null;

    static WillInstallUpdateOnQuit _willInstallUpdateOnQuit = null;

    static DidNotFindUpdate _didNotFindUpdate = null;

    static DidAbortWithError _didAbortWithError = null;
    #endregion

    #region DLLImport
    //============================================================================
    // DLL Imports
    //============================================================================
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_RegisterCallbacks")]
    private static extern void SparkleUnity_RegisterCallbacks(DidFindValidUpdate didFindValidUpdate, WillDownloadUpdate willDownloadUpdate, DidDownloadUpdate didDownloadUpdate, WillInstallUpdate willInstallUpdate, WillInstallUpdateOnQuit willInstallUpdateOnQuitCb, DidNotFindUpdate didNotFindUpdate, DidAbortWithError didAbortWithError);
    
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_Initialize")]
    private static extern bool SparkleUnity_Initialize();
    
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_Configure")]
    private static extern void SparkleUnity_Configure(bool autoChecks, bool autoDownloads);
    
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_CheckForUpdates")]
    private static extern void SparkleUnity_CheckForUpdates();
    
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_CheckForUpdatesInBackground")]
    private static extern void SparkleUnity_CheckForUpdatesInBackground();

    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_IsUpdateReadyToInstall")]
    private static extern bool SparkleUnity_IsUpdateReadyToInstall();
    
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_InstallUpdateNow")]
    private static extern void SparkleUnity_InstallUpdateNow();

    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_TestShowToast")]
    private static extern void SparkleUnity_TestShowToast();

    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_CanCheckForUpdates")]
    private static extern bool SparkleUnity_CanCheckForUpdates();
    #endregion
    
    [DllImport ("SparkleUnity", EntryPoint="SparkleUnity_SessionInProgress")]
    private static extern bool SparkleUnity_SessionInProgress();

    public bool IsUpdateReady()
    {
        // Guards the native query like the others, so it is never reached before a successful
        // initialise.
        if (!sparkleInitialized)
        {
            return false;
        }
        return _updateReadyOnQuit || SparkleUnity_IsUpdateReadyToInstall();
    }

    public bool CanCheckForUpdates()
    {
        // Guards the native query so it is never reached before a successful initialise.
        if (!sparkleInitialized)
        {
            return false;
        }
        return SparkleUnity_CanCheckForUpdates();
    }

    public bool IsSessionInProgress()
    {
        if (!sparkleInitialized)
        {
            return false;
        }
        return SparkleUnity_SessionInProgress();
    }

    void Awake()
    {
        //Delegates must be cached to avoid garbage collection across the interop boundary
        _didFindValidUpdate = OnDidFindValidUpdate;
        _willDownloadUpdate = OnWillDownloadUpdate;
        _didDownloadUpdate = OnDidDownloadUpdate;
        _willInstallUpdate = OnWillInstallUpdate;
        _willInstallUpdateOnQuit = OnWillInstallUpdateOnQuit;
        _didNotFindUpdate = OnDidNotFindUpdate;
        _didAbortWithError = OnDidAbortWithError;
    }

    /// <summary>
    /// Callbacks are registered before initialisation so events raised during or right after
    /// initialise have a target.
    /// </summary>
    void Start()
    {
        // The static fields keep the delegates alive for as long as native code may call them;
        // passing new delegates here would let them be collected.
        SparkleUnity_RegisterCallbacks(_didFindValidUpdate, _willDownloadUpdate, _didDownloadUpdate, _willInstallUpdate, _willInstallUpdateOnQuit, _didNotFindUpdate, _didAbortWithError);
        InitializeSparkle();
    }

    void InitializeSparkle()
    {
        try
        {
            // A false return leaves sparkleInitialized false, so the check methods return early
            // instead of calling native code.
            if (SparkleUnity_Initialize())
            {
                Debug.Log("[Sparkle] Successfully initialized!");
                sparkleInitialized = true;
            }
            else
            {
                Debug.LogError("[Sparkle] Failed to initialize");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("[Sparkle] Error initializing: " + e.Message);
            Debug.LogError("[Sparkle] Stack trace: " + e.StackTrace);
        }
    }

    public void CheckForUpdates()
    {
        if (!sparkleInitialized)
        {
            Debug.LogWarning("[Sparkle] Not initialized, cannot check for updates");
            return;
        }

        // A false result is reported as a session in progress, though the native call may refuse
        // for other reasons.
        if (!CanCheckForUpdates())
        {
            Debug.LogWarning("[Sparkle] Cannot check for updates - a session is already in progress");
            return;
        }

        try
        {
            Debug.Log("[Sparkle] Checking for updates...");
            SparkleUnity_CheckForUpdates();
            Debug.Log("[Sparkle] Check for updates triggered");
        }
        catch (Exception e)
        {
            Debug.LogError("[Sparkle] Error checking for updates: " + e.Message);
        }
    }

    /// <summary>
    /// Unlike CheckForUpdates, this does not ask CanCheckForUpdates first.
    /// </summary>
    public void CheckForUpdatesInBackground()
    {
        if (!sparkleInitialized)
        {
            Debug.LogWarning("[Sparkle] Not initialized, cannot check for updates");
            return;
        }

        try
        {
            Debug.Log("[Sparkle] Checking for updates in background...");
            SparkleUnity_CheckForUpdatesInBackground();
        }
        catch (Exception e)
        {
            Debug.LogError("[Sparkle] Error checking for updates in background: " + e.Message);
        }
    }

    public void QuitAndStartNewVersion()
    {
        // Does nothing when no update is ready, so calling it early is harmless.
        if (IsUpdateReady())
        {
            SparkleUnity_InstallUpdateNow();
        }
    }

    //============================================================================
    // Callbacks
    //============================================================================
    [MonoPInvokeCallback(typeof(WillInstallUpdateOnQuit))]
    static void OnWillInstallUpdateOnQuit(string version)
    {
        Debug.Log("[Sparkle]: Will install update on quit " + version);
        OnUpdateReadyToInstall?.Invoke(version);
        // Touches Unity objects from a native callback; this assumes the plugin calls back on the
        // main thread.
        JigSingleton<UIController>.Instance.MainCanvasController.AutoUpdateToastNotificationController.Show();
    }

    [MonoPInvokeCallback(typeof(DidFindValidUpdate))]
    static void OnDidFindValidUpdate(string version)
    {
        Debug.Log("[Sparkle]: Found valid update " + version);
        OnUpdateFound?.Invoke(version);
    }

    [MonoPInvokeCallback(typeof(WillDownloadUpdate))]
    static void OnWillDownloadUpdate(string version)
    {
        Debug.Log("[Sparkle]: Will download update " + version);
    }

    [MonoPInvokeCallback(typeof(DidDownloadUpdate))]
    static void OnDidDownloadUpdate(string version)
    {
        Debug.Log("[Sparkle]: Did download update " + version);
    }

    [MonoPInvokeCallback(typeof(WillInstallUpdate))]
    static void OnWillInstallUpdate(string version)
    {
        JigAnalytics.LogUpdateWillInstall();
        Debug.Log("[Sparkle]: Will install update " + version);
    }
    
    [MonoPInvokeCallback(typeof(DidNotFindUpdate))]
    static void OnDidNotFindUpdate()
    {
        Debug.Log("[Sparkle]: No update found");
        OnUpdateCheckCompleted?.Invoke();
    }

    [MonoPInvokeCallback(typeof(DidAbortWithError))]
    static void OnDidAbortWithError(string error)
    {
        Debug.Log("[Sparkle]: Update failed with error: " + error);
        OnUpdateError?.Invoke(error);
        OnUpdateCheckCompleted?.Invoke();
    }
}
