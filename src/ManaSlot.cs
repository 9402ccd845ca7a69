/*
 * Holds at most one mana element in a UI slot and keeps the link two-way: the slot's ManaElement
 * property and the element's ManaSlot field are set and cleared together. SetManaElement swaps
 * elements by disconnecting the old one before connecting the new one, and DestroyManaElement also
 * removes the element's game object. When InFrontOf is assigned, connecting makes the element draw
 * in front of that widget.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class ManaSlot : MonoBehaviour, IManaParticleAnimator
{
	public UIWidget InFrontOf;

	public ManaElement ManaElement { get; private set; }

	public void SetManaElement(ManaElement newManaElement)
	{
		// Passing the element already held does nothing, so there is no relink and no repeated
		// render setup.
		if (newManaElement != ManaElement)
		{
			if (ManaElement) DisconnectManaElement();
			if (newManaElement) ConnectManaElement(newManaElement);
		}
	}

	public void DestroyManaElement()
	{
		if (ManaElement)
		{
			// Inconsistent links are only logged; the element is destroyed and unlinked anyway.
			if (ManaElement.ManaAnimator != null && !ManaElement.IsManaAnimator(this))
			{
				Logger.Error(ErrorCodes.UISetup, "Can't remove element ", ManaElement, " from ", this, " as its animator is ", ManaElement.ManaAnimator);
			}
			if (ManaElement.ManaSlot != this)
			{
				Logger.Error(ErrorCodes.UISetup, "Incorrectly connected mana element/slot", ManaElement);
			}
			Destroy(ManaElement.gameObject);
			ManaElement.ManaSlot = null;
			ManaElement = null;
		}
	}

	public void DisconnectManaElement()
	{
		if (ManaElement)
		{
			// Animation is dropped only if this slot is the current animator, so an element driven
			// by another animator keeps it.
			if (ManaElement.IsManaAnimator(this))
			{
				ManaElement.SetNewAnimator(null);
			}
			if (ManaElement.ManaSlot != this)
			{
				Logger.Error(ErrorCodes.UISetup, "Incorrectly connected mana element/slot", ManaElement);
			}
			ManaElement.ManaSlot = null;
			ManaElement = null;
		}
	}

	public void ConnectManaElement(ManaElement newManaElement)
	{
		if (ManaElement != null)
		{
			Logger.Error(ErrorCodes.UISetup, "Mana slot already has an element", ManaElement);
		}
		if (newManaElement.ManaSlot != null)
		{
			Logger.Error(ErrorCodes.UISetup, "Mana element already has a slot!", newManaElement);
		}
		ManaElement = newManaElement;
		newManaElement.ManaSlot = this;
		if (InFrontOf)
		{
			// AddMissingComponent reuses an existing modifier, so reconnecting the same element
			// does not stack components.
			RenderQueueModifier modifier = NGUITools.AddMissingComponent<RenderQueueModifier>(newManaElement.gameObject);
			modifier.m_type = RenderQueueModifier.RenderType.FRONT;
			modifier.m_target = InFrontOf;
			modifier.enabled = true;
		}
	}

	/// <summary>
	/// Needs a connected element; it moves the element under this slot and snaps it to the slot's
	/// position.
	/// </summary>
	public void SetAsAnimator()
	{
		ManaElement.SetNewAnimator(this);
		ManaElement.transform.parent = this.transform;
		ManaElement.transform.position = this.transform.position;
	}

	public void ReleaseManaElement(ManaElement element)
	{
	}
}
