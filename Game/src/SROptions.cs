/*
 * Debug-menu options for SRDebugger. After the first scene loads, OnStartup builds the single
 * instance and registers it with the InternalOptionsRegistry, which exposes its methods grouped by
 * their Category. OnPropertyChanged raises both the SRDebugger-typed event and the
 * INotifyPropertyChanged event. The option methods open power-up choices, add minerals, switch the
 * game phase, show the game-over screen, set the time scale and repopulate the tower list, each
 * guarded by a null check on the manager instance it calls.
 */
using System;
using SRF;
using SRF.Service;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.Scripting;

using SRDebugger.Internal;

[Preserve]
public class SROptions : INotifyPropertyChanged
{
    private int _subCatSet;

    #region Singleton
    /// <summary>
    /// SROptions Singleton Instance
    /// </summary>
    public static SROptions Current
    {
        // Null until OnStartup has run after the first scene load.
        get { return _current; }
    }
    #endregion

    #region Attributes
    /// <summary>
    /// Increment attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : SRDebugger.IncrementAttribute
    {
        /// <summary>
        /// Creates a new instance of the IncrementAttribute.
        /// </summary>
        /// <param name="increment">The increment value.</param>
        public IncrementAttribute(double increment) : base(increment)
        {
        }
    }

    /// <summary>
    /// Number range attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : SRDebugger.NumberRangeAttribute
    {
        /// <summary>
        /// Creates a new instance of the NumberRange attribute with the specified minimum and maximum values.
        /// </summary>
        /// <param name="min">Minimum allowed value.</param>
        /// <param name="max">Maximum allowed value.</param>
        public NumberRangeAttribute(double min, double max) : base(min, max)
        {
        }
    }

    /// <summary>
    /// This and DisplayNameAttribute are nested under shorter names so that options declared in
    /// this class can use them directly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : SRDebugger.SortAttribute
    {
        public SortAttribute(int priority) : base(priority)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : System.ComponentModel.DisplayNameAttribute
    {
        public DisplayNameAttribute(string displayName) : base(displayName)
        {
        }
    }
    #endregion

    #region PropertyChanged
    #pragma warning disable 67
    /// <summary>
    /// Warning 67 is suppressed because nothing in this class adds handlers to the event.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;
    #pragma warning restore 67

    /// <summary>
    /// Called when a property has been changed and the UI needs to be updated.
    /// </summary>
    /// <param name="propertyName">The property that had its value changed.</param>
    public void OnPropertyChanged(string propertyName)
    {
        // Both events are raised, so listeners of either kind see the same change.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
        if (InterfacePropertyChangedEventHandler != null)
        {
            InterfacePropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    private event PropertyChangedEventHandler InterfacePropertyChangedEventHandler;
    /// <summary>
    /// This explicit interface implementation routes INotifyPropertyChanged subscribers to the
    /// private event, leaving the public PropertyChanged name for the SRDebugger delegate type.
    /// </summary>
    event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
    {
        add { InterfacePropertyChangedEventHandler += value; }
        remove { InterfacePropertyChangedEventHandler -= value; }
    }
    #endregion

    #region Loading
    private static SROptions _current;
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void OnStartup()
    {
        _current = new SROptions();

        // Trigger creation from options registry
        var options = SRServiceManager.GetService<InternalOptionsRegistry>();

        options.AddOptionContainer(Current);
    }
    #endregion

    #region PowerUps
    [Category("PowerUps")]
    public void PowerUps1()
    {
        if (PowerUpManager.Instance != null)
        {
            // Each PowerUps button passes three indices to OpenPowerUpUI; PowerUps6 passes index
            // 15 three times.
            int[] powerUpIndices = new int[] { 0, 1, 2 };
            PowerUpManager.Instance.OpenPowerUpUI(powerUpIndices);
        }

    }
    [Category("PowerUps")]
    public void PowerUps2()
    {
        if (PowerUpManager.Instance != null)
        {
            int[] powerUpIndices = new int[] { 3, 4, 5 };
            PowerUpManager.Instance.OpenPowerUpUI(powerUpIndices);
        }


    }
    [Category("PowerUps")]
    public void PowerUps3()
    {
        if (PowerUpManager.Instance != null)
        {
            int[] powerUpIndices = new int[] { 6, 7, 8 };
            PowerUpManager.Instance.OpenPowerUpUI(powerUpIndices);
        }


    }
    [Category("PowerUps")]
    public void PowerUps4()
    {
        if (PowerUpManager.Instance != null)
        {
            int[] powerUpIndices = new int[] { 9, 10, 11 };
            PowerUpManager.Instance.OpenPowerUpUI(powerUpIndices);
        }


    }
    [Category("PowerUps")]
    public void PowerUps5()
    {
        if (PowerUpManager.Instance != null)
        {
            int[] powerUpIndices = new int[] { 12, 13, 14 };
            PowerUpManager.Instance.OpenPowerUpUI(powerUpIndices);
        }


    }
    [Category("PowerUps")]
    public void PowerUps6()
    {
        if (PowerUpManager.Instance != null)
        {
            int[] powerUpIndices = new int[] { 15, 15, 15 };
            PowerUpManager.Instance.OpenPowerUpUI(powerUpIndices);
        }

    }
    #endregion

    #region Economy
    [Category("Add Minerals")]
    public void Add1000Gold()
    {
        if (EconomyManager.Instance != null)
        {
            // Adds 1000 under the "Gold" key; Add1000TechPart uses "Tech".
            EconomyManager.Instance.AddMineral("Gold", 1000);
        }
    }
    [Category("Add Minerals")]
    public void Add1000TechPart()
    {
        if (EconomyManager.Instance != null)
        {
            EconomyManager.Instance.AddMineral("Tech", 1000);
        }
    }
    #endregion

    #region Phse Manager
    [Category("Phase Manager")]
    public void SwitchPhase()
    {
        if (PhaseManager.Instance != null)
        {
            // Toggles only between Mining and Preparing; any other current phase switches to
            // Mining.
            PhaseManager.Instance.SwitchPhase(PhaseManager.Instance.currentPhase == PhaseManager.Phase.Mining ? PhaseManager.Phase.Preparing : PhaseManager.Phase.Mining);
        }
    }
    [Category("Phase Manager")]
    public void WinLevel()
    {
        if (GameOverManager.Instance != null)
        {
            // WinLevel passes true to ShowGameOverUI.
            GameOverManager.Instance.ShowGameOverUI(true);
        }
    }

    [Category("Phase Manager")]
    public void DoubleSpeed()
    {
        // Time.deltaTime scales with timeScale, so the digger search timers and the DiggerManager
        // boost timers also run twice as fast.
        Time.timeScale = 2f;
    }
    [Category("Phase Manager")]
    public void NormalSpeed()
    {
        Time.timeScale = 1f;
    }


    #endregion

    #region Towers
    [Category("Towers")]
    public void UnLockAllTowers()
    {
        if (UIManager.Instance != null)
        {
            // Passes true to PopulateTowerList.
            UIManager.Instance.PopulateTowerList(true);
        }
    }

    #endregion
}
