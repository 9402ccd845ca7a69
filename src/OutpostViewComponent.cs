/*
 * Plays the child Animation's activate clip whenever the entity starts casting any ability. The
 * animation is found in Awake and the cast event is hooked in OnInit.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class OutpostViewComponent : ViewComponent
{
    private Animation animationComponent;

    private void Activated(AbilityTemplate arg1, CastData arg2)
    {
        // An outpost without an Animation child shows no activation.
        if (this.animationComponent != null)
        {
            this.animationComponent.Play("activate");
        }
    }

    private void Awake()
    {
        this.animationComponent = base.GetComponentInChildren<Animation>();
    }

    public override void OnInit()
    {
        base.OnInit();
        if (base.Entity != null)
        {
            base.Entity.Abilities.OnStartCast += new Action<AbilityTemplate, CastData>(this.Activated);
        }
    }
}
