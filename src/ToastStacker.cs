using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stacks toasts under itself, each one Spacing below the one before. Toasts added with AddToast
/// stay on screen until removed; scheduled toasts wait for their delay and then appear one at a
/// time, in the order they were scheduled, each after the previous one is removed.
/// </summary>
public class ToastStacker : MonoBehaviour
{
	public Vector3 Spacing = new Vector3(0f, -100f, 0f);

	private readonly List<Toast> shown = new List<Toast>();
	private readonly List<Toast> queued = new List<Toast>();

	public Toast AddToast(GameObject toastObject)
	{
		Toast toast = Adopt(toastObject);
		Show(toast);
		return toast;
	}

	public Toast ScheduleToast(GameObject toastObject, float delay)
	{
		Toast toast = Adopt(toastObject);
		toast.Scheduled = true;
		toast.AppearTime = Time.time + delay;
		toastObject.SetActive(false);
		queued.Add(toast);
		return toast;
	}

	public void RemoveToast(GameObject toastObject)
	{
		shown.RemoveAll(t => !t || t.gameObject == toastObject);
		queued.RemoveAll(t => !t || t.gameObject == toastObject);
		Destroy(toastObject);
		Restack();
	}

	public List<Toast> GetActiveOrQueuedToasts(System.Predicate<Toast> match)
	{
		return shown.Concat(queued).Where(t => t && match(t)).ToList();
	}

	void Update()
	{
		// Toasts destroyed elsewhere leave the stack.
		if (shown.RemoveAll(t => !t) > 0)
		{
			Restack();
		}
		queued.RemoveAll(t => !t);

		if (shown.Exists(t => t.Scheduled))
		{
			return;
		}
		Toast next = queued.FirstOrDefault(t => Time.time >= t.AppearTime);
		if (next)
		{
			queued.Remove(next);
			Show(next);
		}
	}

	private Toast Adopt(GameObject toastObject)
	{
		Transform t = toastObject.transform;
		t.parent = transform;
		t.localScale = Vector3.one;
		Toast toast = toastObject.GetComponent<Toast>();
		return toast ? toast : toastObject.AddComponent<Toast>();
	}

	private void Show(Toast toast)
	{
		shown.Add(toast);
		toast.Appear();
		Restack();
	}

	private void Restack()
	{
		for (int i = 0; i < shown.Count; i++)
		{
			shown[i].transform.localPosition = Spacing * i;
		}
	}
}
