/*
 * Animates mana taken from a building as icons that fly from the building's screen position to the
 * battle mana bar, adding one mana point per icon on arrival. Preload caches the prefab in a
 * static field, and Create returns null until that has happened. Init clones Display once per mana
 * point as hidden siblings of the overlay. PlaySequence starts one coroutine per icon, spaced by
 * time seconds. Each coroutine moves its icon a step each frame. On arrival it credits the bar and
 * destroys the icon, and the last icon's coroutine also destroys the overlay.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class HarvestManaOverlay : MonoBehaviour
{
    /// <summary>
    /// A value type: each coroutine receives its own copy, so the Progress and StartPointWorld it
    /// writes live only in that copy, not in manaElements.
    /// </summary>
    private struct ManaElement
    {
        public Transform Transform;
        public Vector3 StartPointWorld;
        public float Progress;
        public bool Harvested;
    }

    [SerializeField]
    private GameObject Display;
    /// <summary>
    /// Delay in seconds between the starts of consecutive icons.
    /// </summary>
    [SerializeField]
    private float time;
    /// <summary>
    /// Init sets this to 1.0 whatever was serialized.
    /// </summary>
    [SerializeField]
    private float travelSpeed;

    private TileEntity owner;
    private BattleManaBar manaBar;
    private List<ManaElement> manaElements;
    /// <summary>
    /// Shared by every instance and loaded at most once by Preload.
    /// </summary>
    private static UnityEngine.Object prefab = null;

    public static void Preload()
    {
        if (prefab == null)
        {
            prefab = ResourceLoader.Instance.Load(Config.UIConfig.harvestManaOverlayUI);
        }
    }

    public static HarvestManaOverlay Create(TileEntity entity, int mana, BattleManaBar manaBar)
    {
        if (prefab)
        {
            HarvestManaOverlay manaUI = RootUI.AddPrefab<HarvestManaOverlay>(prefab);
            if (manaUI != null)
            {
                manaUI.Init(entity, mana, manaBar);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not HarvestBuildingOverlay.");
            }
            return manaUI;
        }
        return null;

    }

    void Init(TileEntity entity, int manaCount, BattleManaBar manaBar)
    {
        owner = entity;
        this.manaBar = manaBar;
        name += entity;

        manaElements = new List<ManaElement>(manaCount);
        // With Display null no icons are made, and nothing is credited to the bar.
        for (int i = 0; i < manaCount; ++i)
        {
            if (Display != null)
            {
                GameObject manaFlyer = Instantiate(Display);
                // Parented to the overlay's parent rather than to the overlay, so destroying the
                // overlay does not destroy the icons with it.
                manaFlyer.transform.parent = transform.parent;
                manaFlyer.transform.localPosition = Display.transform.localPosition;
                manaFlyer.transform.localRotation = Display.transform.localRotation;
                manaFlyer.transform.localScale = Display.transform.localScale;

                var element = new ManaElement()
                {
                    Transform = manaFlyer.transform,
                    Harvested = false,
                };

                manaElements.Add(element);
                // Stays hidden until its start delay passes.
                manaFlyer.SetActive(false);
            }
        }
        travelSpeed = 1.0f;
        PlaySequence();
    }

    void PlaySequence()
    {
        if (manaBar != null && manaElements.Count > 0)
        {
            Transform last = manaElements[manaElements.Count - 1].Transform;
            float time = 0;
            foreach (var element in manaElements)
            {
                // Unity cannot start a coroutine on an inactive object, so elements are skipped
                // while the overlay is inactive.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(PlayElement(element, (element.Transform == last), time));
                    // With time 0.1 and five icons, they start at 0, 0.1, 0.2, 0.3 and 0.4
                    // seconds.
                    time += this.time;
                }
            }
        }
    }

    IEnumerator PlayElement(ManaElement element, bool destroyParentAtEnd, float timeUntilStart)
    {
        element.Transform.position = WorldToUIPosition(owner.ViewPosition);
        element.StartPointWorld = owner.ViewPosition;

        yield return new WaitForSeconds(timeUntilStart); // start the particles in order.
        element.Transform.gameObject.SetActive(true);

        for (; ; )
        {
            yield return new WaitForEndOfFrame();

            Vector3 dest = manaBar.ManaPointsAmount.transform.position;
            // The rate is divided by the remaining distance from the icon's current position, so
            // it speeds up on approach. With travelSpeed 1, a distance of 2 gives 0.5 progress per
            // second and a distance of 0.5 gives 2. A zero distance gives an infinite rate, which
            // completes the flight.
            float actualSpeed = travelSpeed / Vector3.Distance(element.Transform.position, dest);
            element.Progress += actualSpeed * Time.deltaTime;
            // fly out
            if (element.Progress < 1)
            { // animation
                // The start point is projected again every frame, so it follows camera movement.
                element.Transform.position = Vector3.Lerp(WorldToUIPosition(element.StartPointWorld), dest, element.Progress);
            }
            else
            {
                manaBar.AddManaPoints(1); // add mana to the player
                element.Transform.position = dest; // to be accurate
                Destroy(element.Transform.gameObject);
                if (destroyParentAtEnd)
                {
                    // Only the coroutine of the last icon in the list destroys the overlay.
                    Destroy(gameObject);
                }
                break;
            }
        }
    }

    private Vector3 WorldToUIPosition(Vector3 worldPosition)
    {
        return TileViewUtils.UIPositionFromWorldView(worldPosition, transform);
    }

    void LateUpdate()
    {
        if (owner != null && manaBar == null)
        {
            Destroy(gameObject);
        }
    }
}
