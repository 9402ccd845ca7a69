/*
 * Wraps a drag-and-drop item that carries one reward and reports taps, drag starts and drag
 * releases through three events, each backed by a private multicast delegate. A release reports
 * whether it landed on an object holding a DraggableChestCollector, and the owning container uses
 * that flag to choose between confirming the chest and reclaiming the item.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class DraggableChestItem : UIDragDropItem
{
	[SerializeField]
	private PortraitPanelSymbol portrait;

	[SerializeField]
	private bool isDraggable;

	private Action<DraggableChestItem> OnClickedDelegate;

	private Action<DraggableChestItem> OnDragStartedDelegate;

	private Action<DraggableChestItem, bool> OnDragReleasedDelegate;

	public BaseReward Item
	{
		get;
		private set;
	}

	public event Action<DraggableChestItem> OnClicked
	{
		add
		{
			this.OnClickedDelegate = (Action<DraggableChestItem>)Delegate.Combine(this.OnClickedDelegate, value);
		}
		remove
		{
			this.OnClickedDelegate = (Action<DraggableChestItem>)Delegate.Remove(this.OnClickedDelegate, value);
		}
	}

	public event Action<DraggableChestItem> OnDragStarted
	{
		add
		{
			this.OnDragStartedDelegate = (Action<DraggableChestItem>)Delegate.Combine(this.OnDragStartedDelegate, value);
		}
		remove
		{
			this.OnDragStartedDelegate = (Action<DraggableChestItem>)Delegate.Remove(this.OnDragStartedDelegate, value);
		}
	}

	public event Action<DraggableChestItem, bool> OnDragReleased
	{
		add
		{
			this.OnDragReleasedDelegate = (Action<DraggableChestItem, bool>)Delegate.Combine(this.OnDragReleasedDelegate, value);
		}
		remove
		{
			this.OnDragReleasedDelegate = (Action<DraggableChestItem, bool>)Delegate.Remove(this.OnDragReleasedDelegate, value);
		}
	}

	private void Awake()
	{
		// When the serialized flag is false, the component is disabled from the start.
		this.enabled = this.isDraggable;
	}

	public void Setup(BaseReward item, int count)
	{
		this.Item = item;
		this.portrait.SetTemplate(item, count, true);
	}

	/// <summary>
	/// Raises OnClicked from outside the drag handling; nothing happens when there are no
	/// subscribers.
	/// </summary>
	public void TriggerTapEvent()
	{
		if (this.OnClickedDelegate != null)
		{
			this.OnClickedDelegate(this);
		}
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		// Base release handling runs before listeners are told; a null surface counts as not
		// collected.
		base.OnDragDropRelease(surface);
		if (this.OnDragReleasedDelegate != null)
		{
			this.OnDragReleasedDelegate(this, surface != null && surface.GetComponent<DraggableChestCollector>() != null);
		}
	}

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
		// Listeners hear of the drag only after the base start handling has run.
		if (this.OnDragStartedDelegate != null)
		{
			this.OnDragStartedDelegate(this);
		}
	}
}
