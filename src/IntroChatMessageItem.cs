/*
 * Sets a label to a chat channel's name, or to empty text when no channel is given.
 */
using UnityEngine;


public class IntroChatMessageItem : MonoBehaviour
{
    [SerializeField] private UILabel channelLbl;

    public void Populate(ChatChannel channel)
    {
        channelLbl.Populate(channel == null ? string.Empty : channel.GetChannelName());
    }
}
