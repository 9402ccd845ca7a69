/*
 * Draws a placeholder sprite for any entity. The sprite faces the camera, is sized by the entity's
 * physical radius and is tinted by what kind of entity it is. Each frame it eases toward the
 * entity's projected view position.
 */
using System.Runtime.CompilerServices;
using com.torvinex.wolf.config;
using UnityEngine;

public class GreyBoxEntityView : ViewComponent
{
    public Sprite graySprite;
    [SerializeField]
    private SpriteRenderer sprite;
    
    public override void OnInit()
    {
        Vector3 scale = Vector3.one;
        Color tint = Color.white;
        // Scale is 1.2 times the radius but not below 0.33, e.g. radius 1 gives 1.2 and radius 0.2
        // gives 0.33; entities without a radius get half alpha and 0.33.
        if (EntityTemplateCommonUtils.GetPhysicalRadius(base.Entity.Template) > 0f)
        {
            scale *= Mathf.Max((float) 0.33f, (float) (EntityTemplateCommonUtils.GetPhysicalRadius(base.Entity.Template) * 1.2f));
        }
        else
        {
            tint.a = 0.5f;
            scale *= 0.33f;
        }
        // Uses the world view's camera when a current world view exists, otherwise the main
        // camera.
        Camera c = !WorldView.Current ? Camera.main : WorldView.Current.Camera.theCamera;
        base.transform.forward = c.transform.forward;
        string path = LODUtils.FormatForLOD("fallbacks/defaultSprite", WolfDevice.GeneralLOD);
        this.sprite.sprite = Resources.Load(path, typeof(Sprite)) as Sprite;

        if (this.Entity.Template is BuildingTemplate)
        {
            BuildingTemplate template = base.Entity.TemplateAsBuilding;
            AbilityTemplate primaryAbility = base.Entity.Abilities.PrimaryAbility;
            // Buildings with a primary ability get red shades: dark red when its first projectile
            // has on-destroy abilities, red for other projectiles, pink when it spawns none.
            // Without an ability, storage is checked before production, then mana.
            if (primaryAbility != null)
            {
                if (primaryAbility.spawnProjectiles.Length > 0)
                {
                    ProjectileTemplate projectile = primaryAbility.spawnProjectiles[0];
                    if (EntityTemplateCommonUtils.GetAbilitiesOnDestroy(projectile).Length > 0)
                    {
                        tint = new Color(0.6f, 0f, 0f, tint.a);
                    }
                    else
                    {
                        tint = new Color(1f, 0f, 0f, tint.a);
                    }
                }
                else
                {
                    tint = new Color(1f, 0.75f, 0.75f, tint.a);
                }
            }
            else if (template.resourceStorageAmount > 0)
            {
                tint = new Color(1f, 1f, 0f, tint.a);
            }
            else if (template.productionResourcePerSec > 0f)
            {
                tint = new Color(0.8f, 0.5f, 0f, tint.a);
            }
            else if (template.mana > 1)
            {
                // Blue grows with mana, e.g. mana 3 gives 0.6.
                float blue = ((float) template.mana) / 5f;
                tint = new Color(0f, 0f, blue, tint.a);
            }
        }
        else if (this.Entity.Template is TroopTemplate)
        {
            // Speed 2.5 gives 1, full blue; speed 1.6 gives 0.1, which is shown at the 0.25
            // minimum blue and scaled up 1.5 times because it is below 0.5.
            float normalisedSpeed = (TroopUtils.GetSpeed(this.Entity.TemplateAsTroop) - 1.5f) / 1f;
            tint = new Color(0f, 0f, Mathf.Max(0.25f, normalisedSpeed), tint.a);
            if (normalisedSpeed < 0.5f)
            {
                scale *= 1.5f;
            }
        }
        else if (this.Entity.Template is ProjectileTemplate)
        {
            // Alpha is carried over, so a projectile without radius stays half transparent.
            Color magenta = Color.magenta;
            magenta.a = tint.a;
            tint = magenta;
        }
        
        this.sprite.color = tint;
        this.sprite.transform.localScale = scale;
        base.transform.position = this.Entity.ViewPosition;
    }

    private void Update()
    {
        if (this.Entity != null)
        {
            // Moves a third of the remaining distance each frame, so it eases in rather than
            // snapping.
            base.transform.position += (this.Entity.ProjectedViewPosition - base.transform.position) * 0.33f;
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
    }
}
