/*
 * Shows a spell being placed as a ring of mana particles that spiral out from the overlay's
 * position and orbit a world point, then shrink and fade once the spell is deployed. Create loads
 * the prefab and calls Init, which spawns one ManaElement per point of the spell's mana cost,
 * spaced evenly around a circle. Init makes this overlay each element's animator and starts one
 * coroutine per element. Update advances the shared Progress clock and, while deploying, the
 * shrink scale and fade timer. Each coroutine rebuilds its element's spline around worldCenter
 * every frame and samples it at Progress. The overlay destroys itself when the ring scale reaches
 * zero, when no live elements remain, when cancelled, or when manaBar reads as null.
 */
using Fabric;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
public class DeployManaOverlay : DeployRadiusView, IManaParticleAnimator
{
    /// <summary>
    /// Instantiated once per mana point in Init.
    /// </summary>
    [SerializeField]
    private GameObject ManaParticlePrefab;
    /// <summary>
    /// Measured in Progress units: element start thresholds are spread across it by index, and it
    /// bounds the eased start of the spiral. With 4 elements and 0.3 the thresholds are 0, 0.075,
    /// 0.15 and 0.225.
    /// </summary>
    [SerializeField]
    private float spawnPeriod = 0.3f;
    /// <summary>
    /// Seconds for Progress to advance by ROTATION_POINTS, one full turn around the ring; with 2.0,
    /// Progress rises by 2 per second.
    /// </summary>
    [SerializeField]
    private float loopTime = 2.0f;
    /// <summary>
    /// Each ring point's radius is Range plus random.GetFloat()*2-1 times this value.
    /// </summary>
    [SerializeField]
    private float radiusJitter = 0.3f;
    [SerializeField]
    private float initialSpeed = 0.2f;
    /// <summary>
    /// Multiplies each ring point's offset from the centre; it is 1 until deploying, and Update
    /// destroys the overlay when it reaches 0, which takes 10 seconds at the default speed of -0.1.
    /// </summary>
    private float deployingRadiusScale = 1.0f;
    [SerializeField]
    private float deployingRadiusScaleSpeed = -0.1f;
    private const int ROTATION_POINTS = 4; // how many points will we add to spiral path
    private const int START_POINTS = 1; // how many points from start
    /// <summary>
    /// A quarter turn between consecutive ring points, so the four points cover one circle.
    /// </summary>
    private const float ANGLE_INCREMENT = 90 * Mathf.Deg2Rad;

    /// <summary>
    /// Progress value from which elements sample the closed loop instead of the open path that
    /// begins at their start point.
    /// </summary>
    private const int CUTOVER_TO_LOOP_AT = 3;
    /// <summary>
    /// Seconds after Deployed before each element coroutine destroys its element.
    /// </summary>
    [SerializeField]
    private float deployFadeTime = 0.5f;
    /// <summary>
    /// Counted down only in Update and read by every element coroutine.
    /// </summary>
    private float timeToDestruction;

    [SerializeField]
    private bool showDebugPaths = false;

    /// <summary>
    /// Set by Deployed; switches Update to shrinking the ring and the coroutines to decaying and
    /// then destroying their elements.
    /// </summary>
    public bool isDeploying { get; private set; }

    /// <summary>
    /// Returns null when the prefab asset does not load; otherwise returns the component, which is
    /// null after the error is logged.
    /// </summary>
    public static DeployManaOverlay Create(SpellTemplate spell, BattleManaBar spellBar)
    {
        var UIResource = ResourceLoader.Instance.Load(Config.UIConfig.deployManaOverlayUI);
        if (UIResource)
        {
            var manaUI = RootUI.AddPrefab<DeployManaOverlay>(UIResource);
            if (manaUI != null)
            {
                manaUI.Init(spell, spellBar);
            }
            else
            {
                Logger.Error(ErrorCodes.ResourceMissing, "Not DeployManaOverlay.");
            }
            return manaUI;
        }
        return null;
    }

    private void Init(SpellTemplate spell, BattleManaBar manaBar)
    {
        // PlaySequence starts nothing without a mana bar, and LateUpdate destroys the overlay when
        // it reads as null.
        this.manaBar = manaBar;

        name += spell.name;

        // One element per mana point. With mana 4, partInc is π/2 and the angles are 0°, 90°, 180°
        // and 270°. With mana 0 no element is made, and the first Update finds the empty list and
        // destroys the overlay.
        int particles = spell.mana;
        manaElements = new List<ManaElement>(particles);
        float partInc = (2.0f * Mathf.PI) / particles;
        float angle = 0;
        for (int i = 0; i < particles; ++i)
        {
            GameObject particlePiece = (GameObject)ResourceLoader.Instantiate(ManaParticlePrefab);
            // Parented with identity local values, so each element starts at the overlay's own
            // position.
            particlePiece.transform.parent = transform;
            particlePiece.transform.localPosition = Vector3.zero;
            particlePiece.transform.localRotation = Quaternion.identity;
            particlePiece.transform.localScale = Vector3.one;

            ManaElement e = particlePiece.AddMissingComponent<ManaElement>();
            // SetNewAnimator releases the element from any earlier animator; the coroutine keeps
            // running only while IsManaAnimator(this) holds.
            e.SetNewAnimator(this);

            e.InHand = true;
            e.ResetProgress();
            e.Rotation = angle;
            // Captured after parenting, so path[0] of every element is the overlay's position.
            e.CaptureStartPoint();
            // Index seeds the path jitter and sets the element's spawn threshold.
            e.Index = i;

            manaElements.Add(e);
            angle += partInc;
        }

        PlaySequence();
    }

    void PlaySequence()
    {
        if (manaBar != null && manaElements.Count > 0)
        {
            Transform last = manaElements[manaElements.Count - 1].transform;
            float time = 0;
            foreach (var element in manaElements)
            {
                StartCoroutine(PlayElement(element, (element.transform == last), time));
            }
        }
    }

    protected override void Update()
    {
        base.Update();
        // One unit of Progress is one path segment, since ROTATION_POINTS segments take loopTime
        // seconds.
        Progress += Time.deltaTime * ROTATION_POINTS / loopTime;

        // if deploying, decrease the ring size
        if (isDeploying)
        {
            deployingRadiusScale += deployingRadiusScaleSpeed * Time.deltaTime;
            timeToDestruction -= Time.deltaTime;

            if (deployingRadiusScale <= 0)
            {
                // The ring has collapsed onto the centre.
                GameObject.Destroy(this.gameObject);
            }
        }

        // if there are no particles left, destroy self.
        if (manaElements != null && !manaElements.Any(e => e))
        {
            // Reached when every element has been destroyed or released through
            // ReleaseManaElement, or when the list was empty from the start.
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Only records the centre; the paths pick it up on the next frame because every coroutine
    /// rebuilds them each frame.
    /// </summary>
    protected override void UpdatePosition(Vector3 worldPoint, bool valid)
    {
        worldCenter = worldPoint;
    }

    /// <summary>
    /// Runs once per element and loops once per frame while the element exists and is still owned
    /// by this overlay, rebuilding its five-point path and moving it along it.
    /// </summary>
    IEnumerator PlayElement(ManaElement element, bool destroyParentAtEnd, float timeUntilStart)
    {
        yield return new WaitForSeconds(timeUntilStart); // start the particles in order.
        // Allocated once: path[0] is the start point and path[1..4] are the ring points.
        element.path = new Vector2[ROTATION_POINTS + START_POINTS];
        while (element && element.IsManaAnimator(this))
        {
            // intialise the spiral path
            Vector2 start = element.StartPointUI;

            // Seeded from this overlay's hash code and the element's index, and rebuilt every
            // frame with that same seed.
            SARandom random = new SARandom(GetHashCode() + element.Index);

            int i = 0;
            element.path[i++] = start;
            float ang = 0;
            for (int pt = 0; pt < ROTATION_POINTS; ++pt)
            {
                float radius = Range + (random.GetFloat() * 2 - 1) * radiusJitter;
                Vector3 modelPosition = worldCenter + new Vector3(
                    Mathf.Cos(element.Rotation + ang) * radius,
                    Mathf.Sin(element.Rotation + ang) * radius,
                    0);
                // when deploying reduce the rotation ring
                if (isDeploying)
                {
                    // Scales the offset from the centre, so the ring shrinks around the target.
                    modelPosition = worldCenter + (modelPosition - worldCenter) * deployingRadiusScale; // animation
                }
                element.path[i++] = WorldToUIPosition(TileViewUtils.ModelToView(modelPosition));
                ang += ANGLE_INCREMENT;
            }

            // Maps a Progress value to a UI position and shows the element only once Progress
            // passes its threshold.
            Func<float, GameObject, Vector3> ComputePosition = (progress, gameObject) =>
            {
                // Index is below Count, so threshold is always below spawnPeriod. Example: Index 1
                // of 4 with spawnPeriod 0.3 gives 0.075.
                float threshold = element.Index * spawnPeriod / manaElements.Count;
                bool active = progress > threshold;
                Vector3 pos;
                if (active)
                {
                    if (progress < CUTOVER_TO_LOOP_AT)
                    {
                        // Eases the first stretch. Example: threshold 0.075 gives max 0.225, and
                        // progress 0.1875 feeds 0.5 to SmoothStepIn before it is scaled back into
                        // the range 0.075 to 0.3.
                        if (progress < spawnPeriod)
                        {
                            float max = spawnPeriod - threshold;
                            progress = threshold + Spline.SmoothStepIn((progress - threshold) / max) * max;
                        }

                        pos = Spline.CatmullRomWithOvershoot(element.path, progress, initialSpeed, 1);
                    }
                    else
                    {
                        pos = Spline.CatmullRomLoop(element.path, progress - 1.0f, 1);
                    }
                }
                else
                {
                    // Not yet active: held at the start point and hidden.
                    pos = element.path[0];
                }

                // The game object may already be destroyed.
                if (gameObject)
                {
                    gameObject.SetActive(active);
                }

                return new Vector3(pos.x, pos.y, 0);
            };

            // fly out
            element.transform.position = ComputePosition(Progress, element.transform.gameObject);

            // when deploying reduce the particle size
            if (isDeploying)
            {
                // The shared timer is advanced once per frame in Update.
                if (timeToDestruction <= 0)
                {
                    // Destroying the element runs ManaElement.OnDestroy, which disconnects its
                    // slot, and ends this loop at the next resume.
                    GameObject.Destroy(element.gameObject);
                }
                else
                {
                    // Called every frame, so the size compounds: after 10 frames it is 0.75^10,
                    // about 0.056 of the original.
                    element.DecayRenderers(0.75f);
                }
            }

            yield return new WaitForEndOfFrame();
        }

        if (element != null && element.IsManaAnimator(this))
        {
            element.SetNewAnimator(null);
        }
    }

    private Vector3 WorldToUIPosition(Vector3 worldPosition)
    {
        return TileViewUtils.UIPositionFromWorldView(worldPosition, transform);
    }

    /// <summary>
    /// Callback from ManaElement.SetNewAnimator; removing the element here is what lets Update's
    /// empty-list check destroy the overlay.
    /// </summary>
    public void ReleaseManaElement(ManaElement element)
    {
        manaElements.Remove(element);
    }

    /// <summary>
    /// Starts the shrink and the fade countdown and disconnects every element from its slot; the
    /// elements stay owned by this overlay and keep animating until the timer runs out.
    /// </summary>
    public override void Deployed()
    {
        if (overlayUI)
        {
            overlayUI.Deployed();
        }

        isDeploying = true;
        timeToDestruction = deployFadeTime;

        foreach (var element in manaElements)
        {
            element.RemoveFromSlot();
        }
    }

    public override void Cancelled()
    {
        base.Cancelled();
        // Iterating a copy keeps the loop valid if handing an element back removes it from
        // manaElements through ReleaseManaElement.
        var array = manaElements.ToArray();
        foreach (var element in array)
        {
            element.InHand = false;
            if (element.ManaSlot)
            {
                // Hands the element back to its slot.
                element.ManaSlot.SetAsAnimator();
            }
            else
            {
                Debug.LogWarning("Cannot re-capture mana element " + element + ", lost its slot " + element.ManaSlot);
            }
        }

        Destroy(this.gameObject);
    }

    void LateUpdate()
    {
        if (manaBar == null)
        {
            Destroy(this.gameObject);
        }
    }

    #region fields
    /// <summary>
    /// Shared clock in path-segment units, starting at 0 when the overlay is created; all elements
    /// sample the same value.
    /// </summary>
    float Progress;
    /// <summary>
    /// Last point passed to UpdatePosition; it is Vector3.zero until the first call.
    /// </summary>
    Vector3 worldCenter;

    List<ManaElement> manaElements;

    BattleManaBar manaBar;
    #endregion
}
