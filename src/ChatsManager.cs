using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;

/// <summary>
/// The session's chat channels: one per scope, and one per player whispered with. Added fires for
/// a chat added to any of them.
/// </summary>
public class ChatsManager
{
	private readonly Dictionary<ChatTO.Scope, ChatChannel> scopeChannels = new Dictionary<ChatTO.Scope, ChatChannel>();
	private readonly Dictionary<string, WhisperChannel> whisperChannels = new Dictionary<string, WhisperChannel>();

	public event Action<ChatChannel, IChatItem> Added;

	/// <summary>
	/// The channel the chat screen shows, if any.
	/// </summary>
	public ChatChannel ActiveChannel { get; set; }

	/// <summary>
	/// Whether new chats show the notification bubble.
	/// </summary>
	public bool NotificationsEnabled { get; private set; }

	public static ChatTO.Scope GetMyGlobalScope()
	{
		return ChatTO.Scope.Global;
	}

	public ChatChannel FindScopeChannel(ChatTO.Scope scope, bool create = false)
	{
		ChatChannel channel;
		if (!scopeChannels.TryGetValue(scope, out channel) && create)
		{
			channel = new ChatChannel(this, scope);
			Listen(channel);
			scopeChannels[scope] = channel;
		}
		return channel;
	}

	/// <summary>
	/// A known name is kept for the channel; a later empty one does not clear it.
	/// </summary>
	public WhisperChannel FindWhisperChannel(string clide, bool create, string name)
	{
		WhisperChannel channel;
		if (!whisperChannels.TryGetValue(clide, out channel) && create)
		{
			channel = new WhisperChannel(this, clide);
			Listen(channel);
			whisperChannels[clide] = channel;
		}
		if (channel != null && !string.IsNullOrEmpty(name))
		{
			channel.PlayerName = name;
		}
		return channel;
	}

	/// <summary>
	/// Lords chat is for the alliance members whose role may approve joiners.
	/// </summary>
	public bool IsAllowedInLordChat()
	{
		var membership = Session.HasProfile ? Session.Instance.Profile.AllianceMembership : null;
		return membership != null && membership.Role != null && membership.Role.approveJoiner;
	}

	public void ClearAllianceChats()
	{
		foreach (var scope in new[] { ChatTO.Scope.Alliance, ChatTO.Scope.Lords })
		{
			var channel = FindScopeChannel(scope);
			if (channel != null)
			{
				channel.Clear();
			}
		}
	}

	public void SetNotificationState(bool enabled)
	{
		NotificationsEnabled = enabled;
	}

	private void Listen(ChatChannel channel)
	{
		channel.Added += (c, chat) =>
		{
			if (Added != null)
			{
				Added(c, chat);
			}
		};
	}
}
