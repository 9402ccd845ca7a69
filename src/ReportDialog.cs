/*
 * Lets the player report another player or an alliance. Show records the report type, target id
 * and optional source notification on the new dialog. Start, which runs after Show returns, builds
 * the reason list from that type. SubmitClicked maps the chosen reason to a report command and
 * closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReportDialog : BaseDialog
{
    [SerializeField]
    private ButtonSymbol submitButton;

    [SerializeField]
    private UIPopupList reasonList;

    private ReportType reportType;
    private string targetId;
    private com.torvinex.wolf.commands.NotificationTO srcNotification;

    //-----------------Unity-----------------

    protected override void Start()
    {

        base.Start();

        // Players get two reasons and alliances one, in this order, and SubmitClicked depends on
        // that order.
        var items = new List<string>();

        if (reportType == ReportType.Player)
        {
            items.Add(Lang.Tran("report-playerchat", "Offensive Chat"));
            items.Add(Lang.Tran("report-playername", "Offensive Player Name"));
        }
        else
        {
            items.Add(Lang.Tran("report-alliancename", "Offensive Alliance Name"));
        }

        if (reasonList)
            reasonList.items = items;
    }

    //-----------------Event-----------------
    public void SubmitClicked()
    {
        // Nothing is sent while no reason is chosen.
        if (string.IsNullOrEmpty(reasonList.value))
            return;

        if (reportType == ReportType.Player)
        {
            // The first list item, offensive chat, maps to Offensive_Behaviour, and any other item
            // maps to Offensive_Name.
            var isOffensiveName = reasonList.items.IndexOf(reasonList.value) == 0;
            var reason = isOffensiveName ? com.torvinex.wolf.commands.ReportReason.Offensive_Behaviour : com.torvinex.wolf.commands.ReportReason.Offensive_Name;
            comms.ReportOffenceCommand.ReportPlayer(targetId, reason, srcNotification);
        }
        else if (reportType == ReportType.Alliance)
        {
            // Alliance reports send only the id, so the list choice is not passed on.
            comms.ReportOffenceCommand.ReportAllianceName(targetId);
        }

        Close();
    }

    //-----------------Public-----------------

    public static bool Supported()
    {
        // Callers can check this before Show, which loads the same config entry without a
        // fallback.
        return Config.UIConfig.reportOffenceDialog != null;
    }

    public static ReportDialog Show(ReportType type, string id, com.torvinex.wolf.commands.NotificationTO srcNotification = null)
    {
        var prefab = ResourceLoader.Instance.Load(Config.UIConfig.reportOffenceDialog) as GameObject;

        var dialog = RootUI.AddDialogPrefab<ReportDialog>(prefab);
        dialog.reportType = type;
        dialog.targetId = id;
        dialog.srcNotification = srcNotification;
        return dialog;

    }

    public enum ReportType
    {
        Player,
        Alliance
    }
}
