/*
 * Keeps a top-bar quest shortcut pointing at one suggested quest, drawn through the QuestItem on
 * the same object. It refreshes whenever quests or profile switches change, unsubscribes in
 * OnDestroy, and hides itself when there are no suggested quests. The chosen quest lives in a
 * static field shared by every instance, so the choice stays put across refreshes until a click
 * clears it. A rooster badge shows the number of claimable quests.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

[RequireComponent(typeof(QuestItem))]
public class TopQuestButton : MonoBehaviour {
    public ButtonSymbol button;
    public RoosterSymbol QuestRooster;

    private QuestItem questItem;
    private LabelSymbol labels;
    public bool CloseAllDialogs = true;
    public UILabel TextLabel;
    public UILabel AmountLabel;

    private static QuestTemplate previousChosenQuest = null;

    private void Awake() {
        questItem = GetComponent<QuestItem>();
        Session.Instance.Quests.OnChanged += Refresh;
        Session.Instance.Profile.Info.SwitchesChanged += Refresh;

        if (button == null) {
            button = GetComponentInChildren<ButtonSymbol>();
        }

        if (button != null) {
            button.ResetOnClick(delegate(ButtonSymbol obj) {
                Clicked();
            });
        }

        Refresh();

        if (QuestRooster != null) {
            QuestRooster.SetRoosterFormula(GetQuestRoosterCount);
        }
    }

    int GetQuestRoosterCount() {
        return Session.Instance.Profile.Quests.GetNumberOfClaimableQuests();
    }

    private void OnDestroy() {
        // Unsubscribes only while a session still exists, since the object can be destroyed after
        // the session is gone.
        if (Session.Exists) {
            if (Session.Instance.Quests != null) {
                Session.Instance.Quests.OnChanged -= Refresh;
            }
            if (Session.Instance.Profile != null) {
                Session.Instance.Profile.Info.SwitchesChanged -= Refresh;
            }
        }
    }

    private void Refresh() {
        if (Session.Instance.Quests == null) {
            return;
        }

        IList<QuestTemplate> quests = Session.Instance.Quests.GetSuggestedQuests();

        QuestTemplate quest = null;
        // Walks the suggestions in order and stops at the first one that is either the previous
        // choice or not yet completable; with A claimable and B in progress and no previous
        // choice, B is picked, and if all are claimable the fallback below picks the first.
        for (int i = 0; i < quests.Count; i++) {
            QuestTemplate temp = quests[i];
            QuestStatus status = Session.Instance.Quests.GetQuestStatus(temp.id);
            bool canComplete = status.CanComplete();

            if (temp == previousChosenQuest) {
                quest = temp;
                break;
            }

            if (!canComplete) {
                    quest = temp;
                    break;
            }
        }

        if (quest == null && quests.Count > 0) {
            quest = quests[0];
        }

        // Stored even when null, so an empty suggestion list clears the remembered choice.
        previousChosenQuest = quest;

        if (quest != null) {
            questItem.Setup(quest);
            gameObject.SetActive(true);
        } else {
            gameObject.SetActive(false);
        }

        if (QuestRooster != null) {
            QuestRooster.Refresh();
        }
    }

    private void Clicked() {
        previousChosenQuest = null; // reset for user button presses
        if (CloseAllDialogs) {
            RootUI.Instance.CloseAllDialogs();
        }

        DispatchMissionDialog.Show();
    }
}
