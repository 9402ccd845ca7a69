/*
 * Every frame, copies the session elite mode stage's button text and enabled state onto the
 * declare button, and passes clicks back to the stage.
 */
using UnityEngine;

public class EliteModeDeclarePanel : MonoBehaviour {
    [SerializeField] ButtonSymbol DeclareButton;

    void Start() {
        Update();
    }

    private void Update()
    {
        if (Session.Exists)
        {
            EliteModeStage stage = Session.Instance.Contests.EliteMode;
            if (DeclareButton)
            {
                DeclareButton.SetText(stage.GetContextualButtonText(), 0);
                DeclareButton.Enabled = stage.ContextualButtonEnabled();
            }
        }
    }

    public void DeclareButtonClicked() {
        Session.Instance.Contests.EliteMode.ContextualButtonClicked();
    }

}
