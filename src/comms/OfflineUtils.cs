/// <summary>
/// The dialogs shown when a request got no reply because the device is offline.
/// </summary>
public static class OfflineUtils
{
    /// <summary>
    /// BuyChestCommand shows this when its result is offline and comms are not mocked, so mocked
    /// runs never see it.
    /// </summary>
    public static void ShowOfflineDialog()
    {
        BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
        {
            Title = Lang.Tran("offline-title", "Offline"),
            Headline = Lang.Tran("offline-headline", "Sorry!"),
            Body = Lang.Tran("dialog-disconnected", "Could not connect to server. Please check your internet connection."),
        });
    }

    /// <summary>
    /// Same layout, title and headline keys as ShowOfflineDialog; only the body key and its English
    /// text differ.
    /// </summary>
    public static void ShowDonationOfflineFail()
    {
        BasicDialog.Show(new BasicDialog.DialogData("title-headline-1")
        {
            Title = Lang.Tran("offline-title", "Offline"),
            Headline = Lang.Tran("offline-headline", "Sorry!"),
            Body = Lang.Tran("alliance-donation-offline", "Your donation could not be sent. Please check your internet connection."),
        });
    }
}
