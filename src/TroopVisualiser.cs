/*
 * Base class for the deploy-preview visuals. Subclasses supply a world-space path through
 * GetSpawnPath, and this class lays reusable arrow objects along it and animates their colours.
 * Before deployment, SetDeployPosition marks the preview invalid and the next Update rebuilds it
 * via Regenerate. After Deployed, Update follows the troop entity and removes the preview once the
 * troop is removed or no longer entering. RemoveSelf returns the object to its pool when it has a
 * PooledObject, otherwise destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

using com.torvinex.wolf.config;

public abstract class TroopVisualiser : MonoBehaviour {
	public bool invalidated { get; private set; }

	protected List<Vector3> path;
	protected TileEntity troop;
	protected TroopTemplate troopTemplate;
	
	protected float deployX;
	protected float deployY;

	public GameObject arrowPrefab;
	private List<GameObject> arrows;
	private float arrowAnimTime = 0;

	public bool deployed { get; private set; }

	public void SetTroop(TileEntity troop)
	{
		this.troop = troop;
		SetTroopTemplate(troop.TemplateAsTroop);
	}

	public void SetTroopTemplate(TroopTemplate troopTemplate)
	{
		this.troopTemplate = troopTemplate;
	}

	public void SetDeployPosition(Vector3 pos)
	{
		deployX = pos.x;
		deployY = pos.y;
		invalidated = true;
	}

	protected virtual void Update()
	{
		if (deployed) {
			if (troop == null) {
				// Until a troop entity is known, it is looked up from the primary world each
				// frame.
				troop = TileWorld.Primary.GetUniqueEntityForTroopButton(troopTemplate);
			} else if (troop.IsRemoved || !troop.IsEnterring()) {
				RemoveSelf ();
			}
		} else if (invalidated) {
			Regenerate ();
		}

		UpdateArrows ();
	}

	protected void UpdateArrows()
	{
		if (GameFeatures.Instance.Hud_VisualiseArrows && arrows != null) {
			arrowAnimTime += Time.unscaledDeltaTime;

			for (int i = arrows.Count - 1; i >= 0; i--) {
				GameObject arrow = arrows[i];
				
				// Each arrow's alpha and green fall in a sawtooth that repeats every 0.5 s and
				// shifts one step per arrow. With 5 arrows, i = 4 and 0.1 s, the value is 3,
				// giving alpha 0.7 and green 0.85.
				float alpha = ((arrows.Count - i) + arrowAnimTime * 20) % 10;
				alpha *= 0.1f;

				// colorSep / arrowsSep = speed * 20, speed = 2.
				float colorSep = ((arrows.Count - i) + arrowAnimTime * 20) % 10;
				colorSep *= 0.05f;

				Color color = new Color(0.5f,1f - colorSep,0.9f,1f - alpha);
				SpriteRenderer sprite = arrow.GetComponentInChildren<SpriteRenderer>();
				if (sprite != null) {
					sprite.color = color;
				}
			}
		}
	}
	
	
	private GameObject GetOrCreateArrow(int count)
	{
		if (arrows == null) {
			arrows = new List<GameObject> ();
		}

		// Arrows are reused by index. Regenerate asks for indices in order, so a new one is
		// appended at exactly the requested index.
		if (arrows.Count > count) {
			return arrows [count];
		} else {
			GameObject prefab = GetArrowPrefab();

			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			go.transform.parent = this.transform;
			arrows.Add(go);

			return go;
		}
	}

	protected virtual Color GetColour()
	{
		return new Color(0.5f,0.7f,0.9f);
	}

	public virtual void Regenerate ()
	{
		invalidated = false;

		if (arrowPrefab != null && GameFeatures.Instance.Hud_VisualiseArrows) {
			path = GetSpawnPath ();

			int usedArrows = 0;
			for (int i = 0; i < path.Count; i++) {
				GameObject currArrow = GetOrCreateArrow(usedArrows);
				currArrow.SetActive(true);
				currArrow.transform.position = path[i];

				Vector3 forward = Vector3.zero;
				// Each arrow faces the next point; the last one faces away from the previous
				// point.
				if(i < path.Count - 1)
				{
					forward = path[i+1] - path[i];
				} else if(i > 0) {
					forward = path[i] - path[i-1];
				}

				currArrow.transform.rotation = Quaternion.LookRotation(forward, Vector3.up);

				usedArrows++;
			}

			if (arrows != null) {
				// Surplus arrows from a longer earlier path are hidden, not destroyed.
				for (int i = usedArrows; i < arrows.Count; i++) {
					arrows[i].SetActive(false);
				}
			}
		}
	}

	public virtual void Deployed ()
	{
		deployed = true;
	}

	public void Cancelled()
	{
		RemoveSelf ();
	}

	protected virtual void RemoveSelf ()
	{
		if (arrows != null) {
			foreach (GameObject arrow in arrows) {
				if (arrow != null) {
					Destroy (arrow);
				}
			}
			arrows = null;
		}

		PooledObject po = this.GetComponent<PooledObject>();
		if (po != null) {
			// State is reset before release so a reused instance starts undeployed and with no
			// troop.
			deployed = false;
			troop = null;
			po.Release ();
		} else {
			Destroy (this.gameObject);
		}
	}

	protected virtual GameObject GetArrowPrefab()
	{
		return arrowPrefab;
	}

	protected abstract List<Vector3> GetSpawnPath();
}
