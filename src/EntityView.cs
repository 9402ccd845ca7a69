/*
 * Binds a view object to a TileEntity and keeps its model and ViewComponents in step with that
 * entity. SetEntity picks a model from the projectile pool when pooling is enabled, otherwise from
 * the model factory, otherwise uses the view's own object, then hands the entity to each component
 * and calls OnInit. Update ticks only enabled, active components; a kill plays the death sound and
 * notifies components; removal releases or destroys the view once every component reports
 * Removable. Cleanup runs on both destroy and pool release, unregistering the view, releasing
 * components and returning the model.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityView : MonoBehaviour
{
	private Model model;
	private ViewComponent[] viewComponents;
	private PooledObject pooledObject;
	private GameObject cachedGameObject;

	public TileEntity Entity
	{
		get;
		private set;
	}

	/// <summary>
	/// Caches gameObject for SetEntity and Update, and hooks pool release so a pooled view runs
	/// Cleanup when returned rather than only when destroyed.
	/// </summary>
	private void Awake ()
	{
		cachedGameObject = gameObject;
		pooledObject = GetComponent<PooledObject>();
		if (pooledObject != null)
		{
			pooledObject.OnReleased += PooledObject_OnReleased;
		}

		if (WorldView.Current != null)
		{
			WorldView.Current.AddEntityView(this);
		}
	}

	/// <summary>
	/// Expects Awake to have run, since it uses cachedGameObject; an entity that is already removed
	/// goes straight to HandleRemoved without being registered or subscribed.
	/// </summary>
	public void SetEntity (TileEntity entity)
	{
		Entity = entity;
		cachedGameObject.SetActive(true);

		if (Entity != null && WorldView.Current)
		{
			if (Entity.IsRemoved)
			{
				HandleRemoved(Entity);
			}
			else
			{
				WorldView.Current.AddEntityView(this);
				Entity.Removed += HandleRemoved;

				if (Entity.Template.GetPrefab() != null && EntityModelFactory.Instance)
				{
					if (GameFeatures.Instance.Battle_ProjectilePooling && Entity.Template is ProjectileTemplate 
					        && WorldView.Current != null && WorldView.Current.ProjectileFactory != null)
					{
						// The callback only populates instances the pool newly creates; the pool's
						// cached Model and ViewComponents are reused as they are.
						var pool = WorldView.Current.ProjectileFactory.Get(Entity.Template as ProjectileTemplate, delegate(GameObject instance)
						{
							PopulateModel(instance.GetComponent<Model>());
						});

						model = pool.Model;
						viewComponents = pool.ViewComponents;
					}
					else
					{
						model = EntityModelFactory.Instance.GetModelForEntity(Entity);
						if (model)
						{
							PopulateModel(model);
						}
					}
				}

				// Reached when no model came from either source, so components are added to and
				// gathered from this view's own object instead.
				if (model == null)
				{
					Entity.PopulateViewComponents(gameObject);
					viewComponents = gameObject.GetComponents<ViewComponent>();
				}

				// Entity must be set before OnInit, because component OnInit code reads Entity and
				// its World.
				foreach (var i in viewComponents)
				{
					i.Entity = Entity;
					i.OnInit();
				}

				Entity.Status.Killed += OnKilled;

				if (model != null)
				{
					model.gameObject.SetActive(true);
				}
			}
		}
	}

	public void Update ()
	{
		if (viewComponents != null && isActiveAndEnabled && cachedGameObject != null && cachedGameObject.activeInHierarchy)
		{
			for (var i = 0; i < viewComponents.Length; i++)
			{
				var comp = viewComponents[i];
				if (comp != null && comp.gameObject != null && comp.enabled && comp.gameObject.activeInHierarchy)
				{
					comp.OnUpdate();
				}
			}
		}
	}

	/// <summary>
	/// Ends by replacing viewComponents with those on the model, so any earlier array is discarded.
	/// </summary>
	private void PopulateModel (Model model)
	{
		if (model.transform.parent == null)
		{
			model.transform.parent = WorldView.Current.transform;
		}

		// in case the model is not at the same pos as our view
		model.transform.position = Entity.ViewPosition;

		// Models carrying GreyBoxEntityView skip component population, so their ViewComponents are
		// only whatever the prefab already holds.
		if (!model.GetComponent<GreyBoxEntityView>())
		{
			Entity.PopulateViewComponents(model.gameObject);
		}

        // Remove particles if we are disabling the particles.
        if (!GameFeatures.Instance.Display_Particles)
        {
            var children = model.gameObject.GetComponentsInChildren<ParticleSystem>(true);
            foreach (var child in children)
            {
                if (child)
                {
                    child.Stop();
                    ParticleUtil.SetEmissionEnabled(child, false);
                    child.gameObject.SetActive(false);
                }
            }
        }

        viewComponents = model.GetComponents<ViewComponent>();
	}

	private void HandleRemoved (TileEntity obj)
	{
		{
			// A null component array counts as removable; a single component with Removable false
			// keeps the view alive when the entity is removed.
			var canRemove = viewComponents == null || Array.TrueForAll(viewComponents, delegate(ViewComponent a)
			{
				return a.Removable;
			});

			if (canRemove)
			{
				if (pooledObject != null)
				{
					pooledObject.Release();
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}

	private void OnKilled(EntityStatus Status)
	{
		Sound.PostPrefixed(Entity.Template.GetSoundKey(), "_death");
		if (viewComponents != null)
		{
			foreach (var i in viewComponents)
			{
				if (i != null)
				{
					i.OnKilled();
				}
			}
		}
	}

	private void OnDestroy()
	{
		Cleanup();
	}

	private void PooledObject_OnReleased(PooledObject obj)
	{
		Cleanup();
	}

	/// <summary>
	/// Can run twice, on release and then on destroy; nulling viewComponents and model makes the
	/// second pass skip OnRelease and model.Release.
	/// </summary>
	public void Cleanup ()
	{
		if (WorldView.Current != null)
		{
			WorldView.Current.RemoveEntityView(this);
		}

		if (viewComponents != null)
		{
			foreach (var i in viewComponents)
			{
				if (i != null)
				{
					i.OnRelease();
				}
			}
			viewComponents = null;
		}

		if (Entity != null)
		{
			Entity.Removed -= HandleRemoved;
			Entity.Status.Killed -= OnKilled;
		}

		if (model != null)
		{
			model.Release();
			model = null;
		}
	}

	public GameObject ModelGameObject
	{
		get
		{
			// Falls back to this object when there is no model, matching where components were
			// populated in that case.
			if (!model)
			{
				return gameObject;
			}
			return model.gameObject;
		}
	}

	/// <summary>
	/// Returns the first match in array order, and `as` also matches subclasses of T.
	/// </summary>
	public T FindViewComponent <T> () where T : ViewComponent
	{
		if (viewComponents != null)
		{
			for (int i = 0; i < viewComponents.Length; i++)
			{
				var comp = viewComponents[i] as T;
				if (comp != null)
				{
					return comp;
				}
			}
		}
		return null;
	}
}
