/*
 * Shows a blocker object when any watched key is pressed or a screenshot is reported, and hides it
 * once a full second passes with no new trigger. Create instantiates the prefab from Resources.
 * Start turns secure mode on, which builds and enables one input action per key, and OnDestroy
 * tears these down. Coming back to the foreground turns secure mode on again, and
 * _isSecureModeEnabled keeps setup and cleanup from running twice in a row.
 */
using GoogleMobileAds.Common;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.InputSystem;

public class CaptureScreenBlocker : MonoBehaviour
{
    private InputAction printScreenAction;
    private InputAction leftCtrlAction;
    private InputAction rightCtrlAction;
    private InputAction leftWindowsAction;
    private InputAction rightWindowsAction;
    private InputAction leftCommandAction;
    private InputAction rightCommandAction;
    private InputAction leftShiftAction;
    private InputAction rightShiftAction;

    /// <summary>
    /// Time.time of the latest trigger, which DelayDisableBlocker compares against.
    /// </summary>
    private float lastTimeRestrictKeyPressed;

    private bool _isSecureModeEnabled;
    [SerializeField] private GameObject _blocker;

    public static void Create()
    {
        // Resources.Load gives null when nothing of this component type is at the path, which
        // leads to the exception below.
        var prefab = Resources.Load<CaptureScreenBlocker>("ISP/Prefabs/CaptureScreenBlocker");
        if (prefab == null)
        {
            throw new System.Exception("Create secure screen manager failed. Missing prefab");
        }
        Instantiate(prefab);
    }
    
    private void Awake()
    {
        // Subscribed here and removed in OnDestroy, so the static event stops calling this
        // instance once it is destroyed.
        AppStateEventNotifier.AppStateChanged += OnAppStateChange;
    }

    private void OnDestroy()
    {
        AppStateEventNotifier.AppStateChanged -= OnAppStateChange;
        // Releases the input actions; the flag turns this into a no-op if secure mode was never
        // on.
        DisableSecureMode();
    }

    private void Start()
    {
        EnableSecureMode();
    }

    private void SetupRestrictKeyObserver()
    {
        // Each binding is one keyboard control, so a lone modifier such as either Shift key counts
        // as a restricted press.
        printScreenAction  = new InputAction("printScreen", binding:"<Keyboard>/printScreen");
        leftCtrlAction     = new InputAction("leftCtrl", binding:"<Keyboard>/leftCtrl");
        rightCtrlAction    = new InputAction("rightCtrl", binding:"<Keyboard>/rightCtrl");
        leftWindowsAction  = new InputAction("leftWindows", binding:"<Keyboard>/leftWindows");
        rightWindowsAction = new InputAction("rightWindows", binding:"<Keyboard>/rightWindows");
        leftCommandAction  = new InputAction("leftCommand", binding:"<Keyboard>/leftCommand");
        rightCommandAction = new InputAction("rightCommand", binding:"<Keyboard>/rightCommand");
        leftShiftAction    = new InputAction("leftShift", binding:"<Keyboard>/leftShift");
        rightShiftAction   = new InputAction("rightShift", binding:"<Keyboard>/rightShift");

        printScreenAction.performed  += OnRestrictKeyPressed;
        leftCtrlAction.performed     += OnRestrictKeyPressed;
        rightCtrlAction.performed    += OnRestrictKeyPressed;
        leftWindowsAction.performed  += OnRestrictKeyPressed;
        rightWindowsAction.performed += OnRestrictKeyPressed;            
        leftCommandAction.performed  += OnRestrictKeyPressed;
        rightCommandAction.performed += OnRestrictKeyPressed;
        leftShiftAction.performed    += OnRestrictKeyPressed;
        rightShiftAction.performed   += OnRestrictKeyPressed;
        
        printScreenAction.Enable();
        leftCtrlAction.Enable();
        rightCtrlAction.Enable();
        leftWindowsAction.Enable();
        rightWindowsAction.Enable();
        leftCommandAction.Enable();
        rightCommandAction.Enable();
        leftShiftAction.Enable();
        rightShiftAction.Enable();
    }
    
    /// <summary>
    /// Needs the actions built by SetupRestrictKeyObserver, because the fields are null before
    /// that; DisableSecureMode's flag check ensures this order.
    /// </summary>
    private void CleanupRestrictKeyObserver()
    {
        printScreenAction.Disable();
        leftCtrlAction.Disable();
        rightCtrlAction.Disable();
        leftWindowsAction.Disable();
        rightWindowsAction.Disable();
        leftCommandAction.Disable();
        rightCommandAction.Disable();
        leftShiftAction.Disable();
        rightShiftAction.Disable();
        
        printScreenAction.performed  -= OnRestrictKeyPressed;
        leftCtrlAction.performed     -= OnRestrictKeyPressed;
        rightCtrlAction.performed    -= OnRestrictKeyPressed;
        leftWindowsAction.performed  -= OnRestrictKeyPressed;
        rightWindowsAction.performed -= OnRestrictKeyPressed;            
        leftCommandAction.performed  -= OnRestrictKeyPressed;
        rightCommandAction.performed -= OnRestrictKeyPressed;
        leftShiftAction.performed    -= OnRestrictKeyPressed;
        rightShiftAction.performed   -= OnRestrictKeyPressed;
    }
    
    private void OnRestrictKeyPressed(InputAction.CallbackContext context)
    {
        lastTimeRestrictKeyPressed = Time.time;
        ShowBlocker();
    }
    
    public void EnableSecureMode()
    {
        // Without this guard, a second call, for example from the foreground event, would
        // overwrite the action fields with a new enabled set, and the old handlers could no longer
        // be removed.
        if(_isSecureModeEnabled) return;
        SetupRestrictKeyObserver();
        _isSecureModeEnabled = true;
    }

    public void DisableSecureMode()
    {
        if(!_isSecureModeEnabled) return;
        CleanupRestrictKeyObserver();
        _isSecureModeEnabled = false;
    }
    
    /// <summary>
    /// Public entry point that follows the same path as a key press.
    /// </summary>
    public void OnScreenshotDetected()
    {
        lastTimeRestrictKeyPressed = Time.time;
        ShowBlocker();
    }

    private void ShowBlocker()
    {
        if (_blocker)
        {
            _blocker.SetActive(true);
            StopCoroutine(nameof(DelayDisableBlocker));
            StartCoroutine(DelayDisableBlocker(1));
        }
    }

    private System.Collections.IEnumerator DelayDisableBlocker(float second)
    {
        yield return new WaitForSeconds(second);
        // Several timers can be waiting after repeated triggers, and this check keeps the blocker
        // up until one quiet second after the latest one. With presses at 0.0 s and 0.6 s, the
        // first timer ends at 1.0 s, sees 0.4 s elapsed and does nothing; the second ends at 1.6
        // s, sees 1.0 s and hides the blocker.
        if (_blocker && Time.time - lastTimeRestrictKeyPressed >= 1)
        {
            _blocker.SetActive(false);
        }
    }

    /// <summary>
    /// Only Foreground is handled; going to the background leaves the key observers as they are.
    /// </summary>
    private void OnAppStateChange(AppState state)
    {
        if (state == AppState.Foreground)
        {
            EnableSecureMode();
        }
    }
}
