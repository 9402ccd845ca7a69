/*
 * Draws a border of sprites along the tiles where units cannot be deployed, and fades it in and
 * out with battle and editor state. The handlers wired up in WorldChanged only set the invalidated
 * flag. Update starts RegenerationTask when the grid is shown, invalidated and not already
 * regenerating. The task scans the map plus a margin and picks a straight, outward-corner or
 * inward-corner sprite for each blocked tile from its deployable neighbours. It reuses one
 * SpriteRenderer per tile from spritesMap and destroys entries not produced in that pass. Update,
 * the fade coroutine and the task all write the shared Alpha, which is copied into each sprite's
 * color.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class WorldDeployabilityGrid: WorldDependent
{
    /// <summary>
    /// Current opacity written into every grid sprite, kept between 0 and MaxAlpha by Update and
    /// the fade coroutine.
    /// </summary>
    private float Alpha = 0;
    private Sprite lineSprite;
    private Sprite outwardSprite;
    private Sprite inwardSprite;
    /// <summary>
    /// Set for the whole time a RegenerationTask runs across frames, so Update does not start a
    /// second scan over the same spritesMap.
    /// </summary>
    private bool regenerating = false;
    /// <summary>
    /// Regeneration only happens while this is true; Show and FadeInThenOutTask set it, Hide clears
    /// it.
    /// </summary>
    private bool shown = false;
    private WorldEditor editor;
    private BattleDirector battleDirector;
    private EntityOwner defensiveOwner;
    
    private Color SpriteColor = new Color (0.8f, 1f, 0.8f);
    private float MaxAlpha = 0.8f;
    private float scale = 0.7109375f;
    private float fadeInTime = 0.25f;
    private float fadeOutTime = 3f;
    /// <summary>
    /// Starts true so the first Update after Show builds the grid.
    /// </summary>
    private bool invalidated = true;
    /// <summary>
    /// Keyed by TilePosition.GetHashCode of a blocked tile, holding at most one renderer per tile,
    /// each parented to this transform.
    /// </summary>
    private Dictionary<int, SpriteRenderer> spritesMap = new Dictionary<int, SpriteRenderer> ();

    void Awake()
    {
        lineSprite = ResourceLoader.Instance.Load (Config.WorldConfig.deployLine) as Sprite;
        outwardSprite = ResourceLoader.Instance.Load (Config.WorldConfig.deployLineOutward) as Sprite;
        inwardSprite = ResourceLoader.Instance.Load (Config.WorldConfig.deployLineInward) as Sprite;
    }

    /// <summary>
    /// Detaches the handlers from the previous editor and defensive owner before attaching to the
    /// new ones, so rebinding leaves no subscription on old objects and never subscribes twice.
    /// </summary>
    public void WorldChanged()
    {
        if (editor != null) {
            editor.MovingChanged -= HandleMovingChanged;
        }
        editor = World.Editor;
        if (editor != null) {
            editor.MovingChanged += HandleMovingChanged;
        }
        battleDirector = World.FindComponent<BattleDirector>();
        if (defensiveOwner != null) {
            defensiveOwner.OwnedEntityRemoved -= HandleOwnedEntityRemoved;
        }
        defensiveOwner = World.DefensiveOwner;
        if (defensiveOwner != null) {
            defensiveOwner.OwnedEntityRemoved += HandleOwnedEntityRemoved;
        }
    }

    /// <summary>
    /// Sprites are not built here; setting shown lets the next Update regenerate them if
    /// invalidated.
    /// </summary>
    public void Show ()
    {
        shown = true;
        Alpha = MaxAlpha;
    }

    /// <summary>
    /// Destroys every sprite and sets invalidated, so the next time the grid is shown it is rebuilt
    /// from scratch.
    /// </summary>
    public void Hide ()
    {
        Alpha = 0;
        shown = false;
        // Destroys the sprite GameObjects under this transform.
        foreach (int key in spritesMap.Keys) {
            Destroy(spritesMap[key].gameObject);
        }
        spritesMap.Clear ();
        invalidated = true;
    }

    void OnDestroy()
    {
        if (editor != null) {
            editor.MovingChanged -= HandleMovingChanged;
        }
        if (defensiveOwner != null) {
            defensiveOwner.OwnedEntityRemoved -= HandleOwnedEntityRemoved;
        }
    }

    /// <summary>
    /// Rebuilds only when neither the deploy-anywhere nor the edges-only feature is on, and the
    /// removed entity has a BuildingTemplate.
    /// </summary>
    void HandleOwnedEntityRemoved (TileEntity entity)
    {
        if (!GameFeatures.Instance.Deploy_DeployAnywhere
            && !GameFeatures.Instance.Deploy_EdgesOnly
            && entity != null
            && entity.Template is BuildingTemplate)
        {
            invalidated = true;
        }
    }

    /// <summary>
    /// Any change in moving marks the grid stale; once the move has finished, the grid flashes in
    /// and then fades out.
    /// </summary>
    void HandleMovingChanged (bool finished)
    {
        invalidated = true;
        if (finished) {
            ShowAndFadeOut ();
        }
    }

    void ShowAndFadeOut ()
    {
        // The this check fails on a destroyed component, and StartCoroutine needs an active,
        // enabled behaviour. Stopping by name first restarts the fade instead of running two
        // copies at once.
        if (this && isActiveAndEnabled) {
            StopCoroutine("FadeInThenOutTask");
            StartCoroutine("FadeInThenOutTask");
        }
    }

    /// <summary>
    /// Alpha rises by deltaTime each frame, so from 0 it reaches 0.8 in about 0.8 s. It then holds
    /// for 2 s and falls at half that rate, taking about 1.6 s to reach 0, before Hide destroys the
    /// sprites. Update's battle fade can also write Alpha while this runs.
    /// </summary>
    IEnumerator FadeInThenOutTask() 
    {
        shown = true;
        while(Alpha < MaxAlpha) {
            UpdateSpritesAlpha ();
            Alpha += Time.deltaTime;
            yield return null;
        }
        // Clamps any overshoot; for example 0.79 plus a 0.03 frame gives 0.82, which is reset to
        // 0.8.
        Alpha = MaxAlpha;
        yield return new WaitForSeconds(2f);
        while(Alpha > 0) {
            UpdateSpritesAlpha ();
            Alpha -= Time.deltaTime / 2;
            yield return null;
        }
        Alpha = 0;
        Hide ();
    }

    void UpdateSpritesAlpha()
    {
        foreach(SpriteRenderer sprite in spritesMap.Values) {
            Color spriteColor = sprite.color;
            spriteColor.a = Alpha;
            sprite.color = spriteColor;
        }
    }

    void Update()
    {
        if (!WorldView.IsReady ()) {
            return;
        }
        if (battleDirector != null) {
            // The grid is wanted while a deploy drag is in progress or before the battle starts.
            // Fading in adds deltaTime/0.25, so 0 to 0.8 takes 0.2 s; fading out subtracts
            // deltaTime/3, so 0.8 to 0 takes 2.4 s.
            bool shouldShow = (battleDirector.Context.draggingDeploy != BattleDraggingState.NotDragging || battleDirector.Stage == BattleDirectorStage.NotStarted);
            if (shouldShow)
            {
                if (Alpha < MaxAlpha)
                {
                    Alpha = Mathf.Min(MaxAlpha, Alpha + Time.deltaTime / fadeInTime);
                    UpdateSpritesAlpha();
                }
            }
            else if (Alpha > 0)
            {
                Alpha = Mathf.Max(0, Alpha - Time.deltaTime / fadeOutTime);
                UpdateSpritesAlpha();
            }
        }

        if (shown && invalidated && !regenerating) {
            int maxCycle = World.Setup.MaxDeployabilityGridCycle;
            if (GameFeatures.Instance.Deploy_EdgesOnly) {
                // maxCycle is the number of tiles scanned per frame; for example a setup value of
                // 50 becomes 5000 in edges-only mode.
                maxCycle *= 100;
            }
            StartCoroutine (RegenerationTask (maxCycle));
        }
    }

    IEnumerator RegenerationTask (int maxCycle)
    {
        regenerating = true;
        // Cleared at the start, so an invalidation that arrives mid-scan triggers another pass
        // after this one.
        invalidated = false;

        // If any of the three sprites failed to load, the task returns without drawing anything.
        if (!lineSprite || !outwardSprite || !inwardSprite) {
            yield break;
        }
        Transform parentT = transform;
        int rotation = 0;
        Vector3 realPos = new Vector3();
        SpriteColor.a = Alpha;
        List<int> addedTilesHashes = new List<int>();
        TilePosition pos = new TilePosition();
        int bound = 0;
        int count = 0;
        if (GameFeatures.Instance.Deploy_EdgesOnly) {
            // In edges-only mode the scan reaches past the map on every side by the edge width
            // plus one tile.
            bound += GameFeatures.Instance.Deploy_EdgeWidth + 1; // We want a slight outward boundary 
        }
        // Scans from Width+bound+2 down to -bound inclusive; with Width 40 and bound 0, x runs
        // from 42 to 0, which is 43 columns.
        for (int x = World.Setup.Width + bound + 2; x >= -bound; --x) {
            for (int y = World.Setup.Height + bound + 2; y >= -bound; --y) {
                if (!CanDeployAtPoint (x, y)) {
                    pos.x = x;
                    pos.y = y;
                    
                    Sprite tileToRender = lineSprite;
                    // The four edge neighbours are named tl (x-1), tr (y+1), bl (y-1) and br
                    // (x+1); the sprite and rotation depend only on which of them are deployable.
                    bool tl = CanDeployAtPoint(x - 1, y);
                    bool tr = CanDeployAtPoint(x, y + 1);
                    bool bl = CanDeployAtPoint(x, y - 1);
                    bool br = CanDeployAtPoint(x + 1, y);
                    // One deployable side gives a straight line turned toward it, and two adjacent
                    // deployable sides give an outward corner. For example, bl alone gives a line
                    // at 90; bl and br give an outward corner at 90.
                    if (bl)
                    {
                        rotation = 90;
                        if (tl)
                        {
                            // #\
                            // X\
                            tileToRender = outwardSprite;
                            rotation = 180;
                        }
                        else
                        {
                            if (br)
                            {
                                //  X#
                                // #\ 
                                tileToRender = outwardSprite;
                            }
                        }
                    }
                    else
                    {
                        if (tl)
                        {
                            // \*
                            //  \X
                            rotation = 180;
                            if (tr)
                            {
                                // \^
                                //  \X
                                tileToRender = outwardSprite;
                                rotation = -90;
                            }
                        }
                        else
                        {
                            if (tr)
                            {
                                // */
                                // X/
                                rotation = -90;
                                if (br)
                                {
                                    // X*
                                    // */
                                    tileToRender = outwardSprite;
                                    rotation = 0;
                                }
                            }
                            else
                            {
                                // When no edge neighbour is deployable, the diagonals are tried in
                                // a fixed order. The first deployable one picks an inward corner
                                // and its rotation; if none is deployable, the tile is interior
                                // and gets no sprite.
                                if (br)
                                {
                                    //  *
                                    // */
                                    rotation = 0;
                                }
                                else
                                {
                                    // * *
                                    //  X
                                    if(CanDeployAtPoint(x + 1, y + 1))
                                    {
                                        // * #
                                        //  X
                                        tileToRender = inwardSprite;
                                        rotation = 0;
                                    }
                                    else if(CanDeployAtPoint(x + 1, y - 1))
                                    {
                                        //   *
                                        //  X#
                                        tileToRender = inwardSprite;
                                        rotation = 90;
                                    }
                                    else if(CanDeployAtPoint(x - 1, y + 1))
                                    {
                                        //  #*
                                        //  X
                                        tileToRender = inwardSprite;
                                        rotation = -90;
                                    }
                                    else if(CanDeployAtPoint(x - 1, y - 1))
                                    {
                                        //  X
                                        // #*
                                        tileToRender = inwardSprite;
                                        rotation = 180;
                                    }
                                    else
                                    {
                                        //  X
                                        // * *
                                        tileToRender = null;
                                    }
                                }
                            }
                        }
                    }
                    if (tileToRender != null)
                    {
                        int hash = pos.GetHashCode();
                        SpriteRenderer sprite;
                        // Position and scale are set only when the renderer is created, because
                        // the key is tied to this tile. The sprite, rotation and color are
                        // refreshed on every pass, since the neighbour pattern may have changed.
                        if (spritesMap.ContainsKey (hash)) {
                            sprite = spritesMap[hash];
                        } else {
                            GameObject go = new GameObject();
                            sprite = go.AddComponent<SpriteRenderer>();
                            sprite.sortingOrder = -2;
                            Transform t = sprite.transform;
                            t.parent = parentT;
                            // an arbitrary property of my sprite -- the origin is in the middle of a tile
                            realPos.x = x + 0.5f;
                            realPos.z = y + 0.5f;                         
                            t.localPosition = realPos;
                            t.localScale = Vector3.one * scale;
                        }
                        // The 90 degree X rotation lays the sprite flat on the XZ ground plane;
                        // the Y angle comes from the neighbour analysis.
                        sprite.transform.rotation = Quaternion.Euler (90, rotation, 0);
                        sprite.sprite = tileToRender;
                        SpriteColor.a = Alpha;
                        sprite.color = SpriteColor;
                        spritesMap [hash] = sprite;
                        // Records every tile drawn in this pass so the sweep afterwards can remove
                        // sprites for tiles no longer on the border.
                        addedTilesHashes.Add (pos.GetHashCode ());
                    }
                }

                count++;
                // Spreads the scan over frames; for example 1849 tiles with maxCycle 100 yields 18
                // times.
                if (count % maxCycle == 0) {
                    yield return null;
                }
            }
        }

        // The keys are copied first because removing from a Dictionary while enumerating it
        // throws.
        List<int> keys = new List<int> (spritesMap.Keys);
        foreach (int key in keys) {
            if (!addedTilesHashes.Contains (key)) {
                Destroy (spritesMap [key].gameObject);
                spritesMap.Remove (key);
            }
        }

        regenerating = false;
    }

    /// <summary>
    /// Always queries the primary TileWorld's inputs, whatever World this component is bound to.
    /// </summary>
    private bool CanDeployAtPoint (int x, int y) {
        return TileWorld.Primary.Inputs.CanDeployAt (x, y);
    }
}
