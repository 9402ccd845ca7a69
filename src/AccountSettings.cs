/*
 * Builds the account options panel once, in Start. Each login row is shown or hidden by its
 * platform: Google Play and Facebook follow config feature flags, and Game Center is always
 * hidden. The restore-purchases button is wired up only on an iPhone player or in the editor, and
 * hidden elsewhere. A click calls the in-app billing restore on device, then disables the button
 * for three seconds through a coroutine.
 */
using com.torvinex.wolf;
using UnityEngine;
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.rpc.userservice;

/// <summary>
/// This component will hold the showing and hiding of the social platform buttons in the options dialog
/// as well as provide management of the backup/restore facilities
/// </summary>
public class AccountSettings : MonoBehaviour
{
    [SerializeField]
    AccountSettingsLogin[] LoginRows;
    [SerializeField]
    ButtonSymbol restorePurchasesBtn;
    [SerializeField]
    GameObject restorePurchasesBtnHolder;

    public void Start()
    {
        for(int j = 0; j < LoginRows.Length; ++j)
        {
            var loginRow = LoginRows[j];

            // The default is true, so a LoginBy value not handled by the switch leaves its row
            // visible.
            bool platformEnabled = true;

            switch(loginRow.LoginType)
            {
                case LoginBy.GOOGLE_PLAY:
                    // Resolve falls back to false when the config value is absent, so the row
                    // stays hidden unless the flag is set.
                    platformEnabled = ConfigUtils.Resolve(Config.Shared.feature.googlePlayLoginAndroid, false);
                    break;
                case LoginBy.FACEBOOK:
                    platformEnabled = ConfigUtils.Resolve(Config.Shared.feature.facebookLoginAndroid, false);
                    break;
                case LoginBy.GAME_CENTER:
                    // Game Center rows are hidden whatever the config says.
                    platformEnabled = false;
                    break;
            }

            LoginRows[j].gameObject.SetActive(platformEnabled);
        }

        // The same flag drives both the button and its holder, so they are shown or hidden
        // together.
        bool restoreTransBtn = (Application.platform == RuntimePlatform.IPhonePlayer) || Application.isEditor;

        if (restorePurchasesBtn)
        {
            if (restoreTransBtn)
            {
                restorePurchasesBtn.ResetOnClick(HandleRestorePurchasesClick);
            }
            else
            {
                restorePurchasesBtn.gameObject.SetActive(false);
            }
        }

        GameObjectUtils.SetActiveIfExists(restorePurchasesBtnHolder, restoreTransBtn);
    }

    public void EnterRecoveryCode()
    {
        RecoveryCodeDialog.Show();
    }

    public void PrivacyClicked()
    {
        PrivacyPolicy.PrivacyPolicyButtonClicked();
    }

    void HandleRestorePurchasesClick(ButtonSymbol btn)
    {
        // The disable coroutine starts before the restore request, so a second click cannot queue
        // another restore during the wait.
        StartCoroutine(DisableRestoreBtnFor(3.0f));

        if (!Application.isEditor)
        {
            OnePF.OpenIAB.restoreTransactions();
        }
        else
        {
            Debug.Log("Only works in ios device...");
        }

    }

    IEnumerator DisableRestoreBtnFor(float waitTime)
    {
        if (restorePurchasesBtn)
        {
            restorePurchasesBtn.Disable();

            // The second null check is needed because the button can be destroyed while the
            // coroutine waits.
            yield return new WaitForSeconds(waitTime);

            //"Empty set" messages don't trigger restore event, fallback.
            if (restorePurchasesBtn)
            {
                restorePurchasesBtn.Enable();
            }
        }
    }
}
