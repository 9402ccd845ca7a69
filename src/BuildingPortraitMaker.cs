/*
 * Renders a 3D portrait of a building into a RenderTexture and puts it on a UI sprite. LoadInto
 * starts LoadIntoCoroutine on ResourceLoader, which waits until a slow load is allowed and then
 * picks a prefab. If the building provides a shuttle, the first one is used at reduced scale;
 * otherwise the building itself is used, and either way the player's faction variant is preferred.
 * The prefab is loaded asynchronously and placed under a freshly instantiated capture rig, whose
 * cam renders it once. The texture goes to the sprite's AutoReleaseTextureSprite before the rig is
 * destroyed.
 */
using com.torvinex.wolf.config;
using System;
using System.Collections;
using UnityEngine;

public class BuildingPortraitMaker : MonoBehaviour
{
    [SerializeField] private Camera cam;

    private void Start()
    {
    }

    public static void LoadInto(UISprite sprite, BuildingTemplate template)
    {
        ResourceLoader.Instance.StartCoroutine(LoadIntoCoroutine(sprite, template));
    }

    public static IEnumerator LoadIntoCoroutine(UISprite sprite, BuildingTemplate template)
    {
        // Checks the sprite after every wait; if it has been destroyed, the coroutine ends before
        // anything is allocated.
        while (!ResourceLoader.Instance.TrySlowLoad())
        {
            yield return null;
            if (sprite == null)
            {
                yield break;
            }
        }

        var spriteTex = sprite.GetComponent<AutoReleaseTextureSprite>();
        if (spriteTex == null) spriteTex = sprite.gameObject.AddComponent<AutoReleaseTextureSprite>();

        int size = GetRenderTextureSizeFor(sprite);
        RenderTexture texture = RenderTexture.GetTemporary(size, size, 16);
        texture.name = "portrait_" + template.id;

        // defaults
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;
        Vector3 scale = Vector3.one;
        GameObject prefab = null;
        var pref = EntityTemplateCommonUtils.GetPrefab(template, null);
        bool doneShuttle = false;

        UserProfile prof = Session.Instance.Profile;
        // Only the first shuttle entry is considered.
        if (template.providesShuttles != null && template.providesShuttles.Length > 0)
        {
            var shuttle = template.providesShuttles[0];
            if (shuttle != null && shuttle.shuttleTemplate != null)
            {
                doneShuttle = true; // shuttle path uses scale reduction
                scale = new Vector3(0.3f, 0.3f, 0.3f);
                pref = EntityTemplateCommonUtils.GetPrefab(shuttle.shuttleTemplate, null);

                if (prof != null && prof.Faction != null)
                {
                    var factPref = EntityTemplateCommonUtils.GetPrefab(shuttle.shuttleTemplate, prof.Faction.Faction);
                    if (factPref != null) pref = factPref;
                }

                if (pref != null)
                {
                    yield return ResourceLoader.Instance.LoadAsync(pref.id, obj => prefab = obj as GameObject);
                    // A sprite destroyed during the load ends the coroutine, returning the
                    // temporary texture first.
                    if (sprite == null) { RenderTexture.ReleaseTemporary(texture); yield break; }
                }
            }
        }

        // building prefab (faction-specific if applicable)
        if (!doneShuttle && prof != null && prof.Faction != null)
        {
            var factPref = FactionUtils.Resolve(template.factionPrefab, prof.Faction.Faction);
            if (factPref != null) pref = factPref;
        }

        if (pref != null)
        {
            yield return ResourceLoader.Instance.LoadAsync(pref.id, obj => prefab = obj as GameObject);
            if (sprite == null) { RenderTexture.ReleaseTemporary(texture); yield break; }
        }

        // Build the capture rig
        var portraitMakerPrefab = ResourceLoader.Instance.LoadWithFallback(
            config => config.uiConfig.buildingPortraitMaker) as GameObject;
        var makerGo = ResourceLoader.Instantiate(portraitMakerPrefab) as GameObject;
        var maker = makerGo.GetComponent<BuildingPortraitMaker>();

        // With no loaded prefab an empty object is used, so the render still happens and the
        // texture holds only the clear colour.
        var go = prefab != null
            ? ResourceLoader.Instantiate(prefab) as GameObject
            : new GameObject(); // placeholder if somehow null

        if (go != null)
        {
            go.transform.parent = maker.transform;
            go.transform.localPosition = position;
            go.transform.localRotation = rotation;
            go.transform.localScale = scale;

            // Only force-face if it wasn't a shuttle path
            if (!doneShuttle)
            {
                var building = go.AddComponent<BuildingViewComponent>();
                // Receivers are optional; any component in the model with PrepareForPortrait gets
                // the template before the model faces the camera.
                go.BroadcastMessage("PrepareForPortrait", template, SendMessageOptions.DontRequireReceiver);

                if (building != null)
                {
                    building.FaceToCamera(maker.cam);
                }
            }

            int layer = maker.gameObject.layer;
            // Includes inactive children, so every part of the model is moved onto the rig's
            // layer.
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }

        // widen FOV/pose for wide buildings
        if (template.width > 2)
        {
            // For example, width 4 widens the field of view by 1.32 degrees and lowers the camera
            // by 0.8 units.
            maker.cam.fieldOfView += template.width * 0.33f;
            var pos = maker.cam.transform.localPosition;
            pos.y -= template.width * 0.2f;
            maker.cam.transform.localPosition = pos;
        }

        // capture
        maker.cam.targetTexture = texture;
        // A fully transparent clear colour leaves everything except the model transparent in the
        // portrait.
        maker.cam.clearFlags = CameraClearFlags.SolidColor;
        maker.cam.backgroundColor = new Color(0, 0, 0, 0);
        maker.cam.Render();
        maker.cam.targetTexture = null;

        // move the make away forever
        maker.transform.localPosition = new Vector3(0, 100000, 0);

        spriteTex.Set(texture);
        // Destroy is deferred until after the current frame's update, so the rig stays in the
        // scene, moved away above, until then.
        UnityEngine.Object.Destroy(makerGo);
    }

    private static int GetRenderTextureSizeFor(UISprite sprite)
    {
        // Takes the largest side, doubles it when the UI is scaled at least 2 to 1 against the
        // screen, then rounds up to 128, 256 or 512. A 100 by 150 sprite gives 256, or 512 when
        // doubled to 300.
        int size = Mathf.Max(sprite.width, sprite.height);
        if (Mathf.RoundToInt(RootUI.Instance.Height / Screen.height) >= 2)
        {
            size *= 2;
        }

        if (size > 256)
        {
            size = 512;
        }
        else if (size > 128)
        {
            size = 256;
        }
        else
        {
            size = 128;
        }

        return size;
    }

}
