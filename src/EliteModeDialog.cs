using UnityEngine;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Elite mode dialog that opens on its first tab after base start-up.
/// </summary>
public class EliteModeDialog : BaseDialog {
    [SerializeField] SATabbedUI tabs;
    
    protected override void Start() {
        base.Start();

        if (tabs) tabs.SetActiveTab (0);
    }
    
}
