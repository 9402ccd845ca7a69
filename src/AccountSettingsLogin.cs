using System;
using com.torvinex.wolf;
using com.torvinex.rpc.userservice;
using UnityEngine;

/// <summary>
/// This component defines a row in the account settings login, it feeds back to the methods required for that button and sets its state accordingly
/// </summary>
public class AccountSettingsLogin : MonoBehaviour
{
    [SerializeField]
    public LoginBy LoginType;
    [SerializeField]
    ButtonSymbol LoginButton;
    [SerializeField]
    ButtonSymbol LogoutButton;

    /// <summary>
    /// Setups the login, changing whether or not the Login button or Logout button is shown
    /// </summary>
    public void SetupLogin()
    {
        // Login types without a case stay logged out, so only the Login button shows.
        bool loginSuccessful = false;
        switch (LoginType)
        {
            case LoginBy.GAME_CENTER:
                loginSuccessful = !String.IsNullOrEmpty(WolfSocial.GetGameCenterId());
                break;
            case LoginBy.GOOGLE_PLAY:
                loginSuccessful = !String.IsNullOrEmpty(WolfSocial.GetGooglePlayId());
                break;
            case LoginBy.FACEBOOK:
                loginSuccessful = !String.IsNullOrEmpty(WolfSocial.GetFacebookId());
                break;
        }
        if (LoginButton)
        {
            LoginButton.gameObject.SetActive(!loginSuccessful);
        }
        if (LogoutButton)
        {
            LogoutButton.gameObject.SetActive(loginSuccessful);
        }
    }

    public void Start()
    {
        SetupLogin();
    }	

    public void OnLogin()
    {
        switch (LoginType)
        {
            case LoginBy.GAME_CENTER:
                // SetupLogin is passed as the callback, so the buttons refresh once the login
                // finishes, not when it starts.
                WolfSocial.InGameGameCenterLogin(SetupLogin);
                break;
            case LoginBy.GOOGLE_PLAY:
                WolfSocial.InGameGoogleLogin(SetupLogin);
                break;
            case LoginBy.FACEBOOK:
                WolfSocial.InGameFacebookLogin(SetupLogin);
                break;
        }
    }

    public void OnLogout()
    {
        switch (LoginType)
        {
            case LoginBy.GAME_CENTER:
                WolfSocial.InGameGameCenterLogout();
                break;
            case LoginBy.GOOGLE_PLAY:
                WolfSocial.InGameGoogleLogout();
                break;
            case LoginBy.FACEBOOK:
                WolfSocial.InGameFacebookLogout();
                break;
        }

        // Logout calls take no callback, so the buttons refresh straight after the logout call
        // returns.
        SetupLogin();
    }
}
