/*
 * Lets the player pick or change a name. Start caps the input length, installs the validation and
 * tracking callbacks, and fills the placeholder with the social username when valid or a generated
 * name otherwise. RandomClicked puts a new generated name into the input. ConfirmClicked uses the
 * placeholder when the input is blank and rejects invalid names with a fading error. It then
 * enqueues NamePlayerCommand, records whether the name was social, random or custom, closes, and
 * optionally opens a follow-up dialog.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class NamePlayerDialog : BaseDialog
{
    public UILabel label;
    public UIInput input;
    [SerializeField]
    ButtonSymbol submitButton;
    public GameObject postNamingDialog;
    public UILabel errorText;
    
    TweenAlpha errorTextTween;

    string socialName;
    string lastRandom;
    int numTimesRandomClicked;

    /// <summary>
    /// Show and ShowRename build the same component from different prefabs. Show resolves its
    /// prefab through a config selector with fallback, while ShowRename loads the change-name
    /// prefab.
    /// </summary>
    public static NamePlayerDialog Show()
    {
        UnityEngine.GameObject prefab = ResourceLoader.Instance.LoadWithFallback(
            (GameConfig config) => config.uiConfig.nameYourVillageDialog) as UnityEngine.GameObject;

        NamePlayerDialog dialog = RootUI.AddDialogPrefab<NamePlayerDialog>(prefab);

        return dialog;
    }
    
    public static NamePlayerDialog ShowRename()
    {
        UnityEngine.Object prefab = ResourceLoader.Instance.Load(Config.UIConfig.changeNameDialog);

        NamePlayerDialog dialog = RootUI.AddDialogPrefab<NamePlayerDialog>(prefab);

        return dialog;
    }

    protected override void AddTrackingParameters(Dictionary<string, string> parameters)
    {
        base.AddTrackingParameters(parameters);

        // A quantity already supplied by the base class is kept. Otherwise the current input
        // length is used.
        if (!parameters.ContainsKey("ig_item_quantity"))
        {
            parameters.Add("ig_item_quantity", input.value.Length.ToString());
        }
        parameters.Add("ig_item_group", "account creation");
    }

    protected override void Start()
    {
        base.Start();
        

        if( label )
        {
			label.text = Lang.Tran( "name-your-village" );
        }

        // The limit is the configured maximum capped at 24. For example, a config of 30 gives 24
        // and a config of 12 gives 12.
        input.characterLimit = Mathf.Min((int)Config.Shared.globals.maxPlayerName, 24);
        // Every typed character is tracked before CharUtils decides whether to accept it.
        input.onValidate = delegate(string text, int charIndex, char addedChar)
        {
            TrackEvent("text.input.validcheck");
			return CharUtils.ValidateNameInput(text, charIndex, addedChar);
		};

        input.onSubmit.Add(new EventDelegate(delegate() 
        {
            TrackRanges("text.input.blur");
        }));

        input.onChange.Add(new EventDelegate(delegate () 
        {
            TrackEvent("text.input.changed");
        }));

        TrackEvent("text.input.start");

        if (submitButton)
        {
            submitButton.Enabled = true;
        }

		// The social name is cropped first and then dropped if invalid, so below it is either a
		// valid name or null.
		socialName = CropSize( WolfSocial.GetUsername() );
        if (!PlayerInfo.IsNameValid(socialName))
            socialName = null;
        
		lastRandom = CropSize( NameGen.MakeName( false ) );
		input.defaultText = PlayerInfo.IsNameValid(socialName) ? socialName : lastRandom;

        SetErrorText(string.Empty);
    }

    protected override void Update()
	{
		base.Update();
	}

	public void RandomClicked ()
    {
    	// This count is reported as ig_progress once a name is confirmed.
    	numTimesRandomClicked++;

		lastRandom = CropSize(NameGen.MakeName( false ));
        input.value = lastRandom;
	}

    private static string CropSize(string name)
    {
        return PlayerInfo.CropName(name);
    }

    /// <summary>
    /// Counts non-whitespace characters per range name. TryGetValue leaves count at 0 for a new
    /// name, so if three letters share one range, that name ends at 3.
    /// </summary>
    Dictionary<string, int> CountCharacterRangeNames(string input)
    {
        var unicodeNamesCount = new Dictionary<string, int>();
        foreach (var ch in input)
        {
            if (Char.IsWhiteSpace(ch))
            {
                continue;
            }
            var name = CharUtils.GetCharacterRangeName(ch);
            int count;
            unicodeNamesCount.TryGetValue(name, out count);
            unicodeNamesCount[name] = count + 1;
        }
        
        return unicodeNamesCount;
    }

    /// <summary>
    /// Sends one event per distinct range name, so an empty or whitespace-only input sends none.
    /// </summary>
    void TrackRanges(string eventName)
    {
        var unicodeNamesCounted = CountCharacterRangeNames(input.value);

        foreach ( var item in unicodeNamesCounted )
        {
            TrackEvent( eventName, new Dictionary<string, string>()
            {
                {"ig_item", item.Key},
                {"ig_item_quantity", item.Value.ToString() }
            });
        }
    }

    /// <summary>
    /// Any earlier fade is reset, then the text is shown at full alpha and faded to zero over 10
    /// seconds. An empty string goes through the same steps.
    /// </summary>
    void SetErrorText(string text)
    {
        if (errorText)
        {
            errorText.gameObject.SetActive(true);
            if (errorTextTween != null)
            {
                errorTextTween.ResetToBeginning();
            }
            errorText.alpha = 1f;
            errorText.text = text;
            errorTextTween = TweenAlpha.Begin(errorText.gameObject, 10, 0);
        }
    }

	public void ConfirmClicked ()
    {
        var name = input.value;

        // Blank or whitespace-only input falls back to the placeholder set in Start.
        if (name.Trim().Length == 0)
        {
            name = input.defaultText;
        }

        var valid = PlayerInfo.IsNameValid(name);

        TrackEvent("text.input.finish", new Dictionary<string, string>()
        {
            { "ig_item", valid ? "valid" : "invalid"},
            { "ig_item_quantity", name.Length.ToString()}
        });

        // Character ranges are tracked for both valid and invalid names.
        TrackRanges("text.input.finish.stat");
        
        if (!valid)
        {
            SetErrorText(Lang.Tran("invalid-name", "That name is not valid"));
            return;
        }
        else
        {
            SetErrorText(string.Empty);
        }
        
        comms.NamePlayerCommand.CreateAndEnqueue(name, false);
        
        // The name is compared with socialName first, then with lastRandom. Since lastRandom holds
        // only the latest generated name, an earlier random name that the player typed back counts
        // as custom.
        Analytics.TrackEvent("name.changed", new Dictionary<string, string>()
        {
            { "ig_progress", numTimesRandomClicked.ToString() },
            { "app_funnel_page", name == socialName ? "social" : name == lastRandom ? "random" : "custom"},
            { "player_name", name }
        });

        Close();

		if ( postNamingDialog != null )
		{
			RootUI.AddDialogPrefab( postNamingDialog );
		}
	}

    /// <summary>
    /// Left empty so that the Escape key does not close this dialog.
    /// </summary>
    public override void CloseFromEscKey()
    {}
}
