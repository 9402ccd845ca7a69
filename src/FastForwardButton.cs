/*
 * Holding this button speeds the battle up, and releasing it returns the game to normal speed. A
 * press sets the fast-forward multiplier to SPEED_UP_MIN. While held, Update raises it by
 * speedUpIncrement every SPEED_UP_INTERVAL seconds until it reaches speedMax. The speed-up stops
 * on its own when the battle director reports that the battle has finished or is about to. A
 * pulsing whiteout and a particle object show the fast state, and a short press shows a tooltip
 * for two seconds.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class FastForwardButton : MonoBehaviour, Symbolic
{
    public GameObject InternalFasterObj;
    public UIWidget InternalFasterWhiteout;
    public Collider InternalBtnCollider;
    public GameObject InternalTooltip;

    private float SPEED_UP_INTERVAL = 0.25f;
    private float SPEED_UP_MIN = 2.0f;
    private float speedUpIncrement = 0.25f;
    private float speedMax = 3.0f;
    private const uint SPEED_NORMAL = 1;

    private bool speedingUp = false;
    private float timeToNextSpeedUp = 0.0f;
    private TweenColor fasterWhiteoutTweener = null;

    private TileWorld world;

    private float tooltipHideTime;

    private Color fasterWhiteoutOriginalColor;

    protected void Start()
    {
        // A config value of zero means unset, so the field keeps its default.
        if (Config.WorldConfig.fastForwardSpeedIncrement != 0.0f)
        {
            speedUpIncrement = Config.WorldConfig.fastForwardSpeedIncrement;
        }

        if (Config.WorldConfig.fastForwardSpeedMax != 0.0f)
        {
            speedMax = Config.WorldConfig.fastForwardSpeedMax;
        }

        if (InternalBtnCollider)
        {
            ButtonSymbolMessage sym = ButtonSymbolMessage.Get(InternalBtnCollider);
            sym.OnPressAction = OnPressAction;
        }

        GameObjectUtils.SetActiveIfExists(InternalTooltip, false);

        world = TileWorld.Primary;

        UpdateFasterParticles();
    }

    private float TickRate
    {
        get
        {
            // Without a world view the rate reads as normal speed. Setting it then does nothing.
            return WorldView.Current ? WorldView.Current.GetTickRate() : SPEED_NORMAL;
        }

        set
        {
            if (WorldView.Current)
            {
                WorldView.Current.AddTickRateMultiplier(TickRateModifier.FastForward, value);
            }
        }
    }

    protected void Update()
    {
        if (speedingUp && world != null)
        {
            // Determine if we should stop speeding up because the battle is near the end.
            BattleDirector director = world.FindComponent<BattleDirector>();
            if (director != null)
            {
                // Check if the battle is already over or the director has decided it should be over soon.
                if (director.TimeSincePotentialFinish > 1 || director.Stage == BattleDirectorStage.Finished)
                {
                    speedingUp = false;
                    WorldView.Current.RemoveTickRateMultiplier(TickRateModifier.FastForward);
                    return;
                }
            }

            // Speed the game up by the speedUpIncrement but only up to a maximum.
            if (TickRate < speedMax)
            {
                // The ramp timer counts real frame time. With the default values and no other
                // multipliers, the rate goes 2, 2.25, 2.5, 2.75, 3, one step per 0.25 seconds.
                timeToNextSpeedUp -= Time.deltaTime;

                if (timeToNextSpeedUp <= 0)
                {
                    TickRate += speedUpIncrement;
                    UpdateFasterParticles();

                    timeToNextSpeedUp = SPEED_UP_INTERVAL;
                }
            }
        }

        // Update the on/off status of the normal overwhiteout.
        if (InternalFasterWhiteout && ((fasterWhiteoutTweener != null) != (speedingUp)))
        {
            if (speedingUp)
            {
                fasterWhiteoutOriginalColor = InternalFasterWhiteout.color;

                fasterWhiteoutTweener = TweenColor.Begin(InternalFasterWhiteout.gameObject, 0.25f, Color.white);
                fasterWhiteoutTweener.method = UITweener.Method.EaseInOut;
                fasterWhiteoutTweener.style = UITweener.Style.PingPong;
            }
            else
            {
                fasterWhiteoutTweener.enabled = false;
                Destroy(fasterWhiteoutTweener);

                InternalFasterWhiteout.color = fasterWhiteoutOriginalColor;
            }
        }

        if (tooltipHideTime > 0 && InternalTooltip)
        {
            tooltipHideTime -= Time.deltaTime;
            if (tooltipHideTime <= 0)
            {
                InternalTooltip.SetActive(false);
            }
        }
    }

    private void UpdateFasterParticles()
    {
        if (InternalFasterObj && world != null)
        {
            // Particles show whenever the reported rate is above normal. That rate may include
            // multipliers added elsewhere.
            if (TickRate > SPEED_NORMAL)
            {
                InternalFasterObj.SetActive(true);
            }
            else
            {
                InternalFasterObj.SetActive(false);
            }
        }
    }

    private void OnPressAction(bool pressed)
    {
        if (pressed)
        {
            SetSpeedFast();
        }
        else
        {
            // The tooltip appears on release only if the rate had not climbed past the first step.
            // With defaults, a rate of 2.25 or less shows it and 2.5 does not.
            if (InternalTooltip && TickRate <= SPEED_UP_MIN + speedUpIncrement)
            {
                tooltipHideTime = 2.0f;
                InternalTooltip.SetActive(true);
            }

            SetSpeedNormal();
        }
    }

    public void SetSpeedFast()
    {
        if(world != null)
        {
            world.WorldSession.RecordInteractionLog("FF");

            this.TickRate = SPEED_UP_MIN;
        }
        speedingUp = true;

        UpdateFasterParticles();
    }

    public void SetSpeedNormal()
    {
        if(world != null)
        {
            world.WorldSession.RecordInteractionLog("FF END");
  
            this.TickRate = SPEED_NORMAL;
        }

        speedingUp = false;
            
        UpdateFasterParticles();
    }
}
