/*
 * Runs one ability's cast cycle as countdown timers: a pre-cast wind-up, a post-cast recovery, a
 * take-turns wait and a cooldown, all advanced by Tick. StartCast draws the wind-up length and
 * tells the target an attack is starting. When the wind-up ends, FinishPreCast loads the recovery
 * and cooldown and raises CastFinished. Once no timer keeps the state Casting, FinishPostCast
 * drops the cast data and raises PostCastFinished. Cast and post-cast times can come from arrays
 * stepped through on each cast, so repeated casts form a sequence whose cooldown applies only
 * after the last step.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class AbilityState : EntityComponent, ManaDisplayable
{
	public event System.Action<AbilityState>	StateChanged;
	public event System.Action<AbilityState>	CastStarted;

    
    public System.Action<AbilityState, CastData> CastFinished;
	public System.Action<AbilityState, CastData> PostCastFinished;
	public event System.Action<AbilityState> CastCancelled;
	public event System.Action<AbilityState> PreCastFinish;
    public bool     CanAutoCast;
	public bool     OneTimeCast;
    
	
	/// <summary>
	/// A timer at 0 or below means that phase is not running; Cancel sets all of them to -1.
	/// </summary>
	public float	cooldownLeft = 0;
	public float	preCastingLeft = -1;
	public float	postCastingLeft = -1;
	public float	takeTurnsPostCast = -1;

	/// <summary>
	/// False from StartCast until the post cast is reported, so FinishPostCast fires once per cast.
	/// </summary>
	private bool	finishedPostCast = true;
	private CastData castData;
	private int castIndex;
	private int postCastIndex;

	private const int ManaMultiplier = 100;
	public event Action ManaChanged;

    public AbilityTemplate   Ability { get; private set; }
    public AbilityState(AbilityTemplate ability)
    {
        this.Ability    = ability;
        // States whose ability carries the ManualCast tag are never picked by auto-cast.
        this.CanAutoCast = !ArrayUtils.Contains(ability.tags, AbilityTag.ManualCast);
    }

	public override void SetParent(TileEntity parent)
	{
		base.SetParent(parent);
	}

    

	/// <summary>
	/// The take-turns wait also counts as casting, so UsableNow stays false until it runs out or
	/// OpposingTurnFinished zeroes it.
	/// </summary>
	public bool Casting 			{ get { return preCastingLeft > 0 || postCastingLeft > 0 || takeTurnsPostCast > 0;  } }
	public bool IsPreCasting		{ get { return preCastingLeft > 0;  } }
	public bool IsPostCasting		{ get { return postCastingLeft > 0;  } }
	public bool IsTakingTurnsCasting{ get { return takeTurnsPostCast > 0;  } }
	public bool UsableNow			{ get { return !Casting && cooldownLeft <= 0; } }

	public void StartCast(CastData castData)
	{
		finishedPostCast = true;
		this.castData = castData;
		finishedPostCast = false;
        
        // Checked before GetCastTime advances castIndex. With animatesOncePerSequence and three
        // cast times, the target is told at castIndex 0 (or once the sequence has run out) but not
        // at 1 or 2.
        if (!Ability.animatesOncePerSequence || castIndex == 0 || castIndex >= Ability.castTimes.Length)
        {
    		// notify target
    		if(castData != null && castData.Target != null && castData.Target.Status != null)
    		{
    			var status = castData.Target.Status;
    			status.ReactToAttackStart(castData, this.Ability);
    		}
        }

		// A wind-up still running is kept rather than restarted, and the cast-time index only
		// advances when a new time is drawn.
		if( preCastingLeft <= 0 )
		{
			preCastingLeft = GetCastTime(this.Ability);
		}
		// A zero cast time fires the cast at once, inside StartCast.
		if( preCastingLeft <= 0 )
		{
			FinishPreCast();
		}

		if (StateChanged != null)
		{
			StateChanged(this);
		}
		if(CastStarted != null)
		{
			CastStarted(this);
		}
	}

	public void Cancel()
	{
		ResetCastIndices();
		finishedPostCast = true;
		preCastingLeft = -1f;
		postCastingLeft = -1f;
		takeTurnsPostCast = -1f;
		// The cooldown is cleared too, so a cancelled ability is usable again at once, and
		// resetting the indices restarts any sequence.
		cooldownLeft= -1;

		if (StateChanged != null)
		{
			StateChanged(this);
		}
		if(CastCancelled != null)
		{
			CastCancelled(this);
		}
	}
	
	public override void Tick(float deltaTime)
	{
		// Only one phase timer counts down per tick, in the order pre, post, take-turns; the
		// cooldown runs alongside.
		if( preCastingLeft > 0 )
		{
			preCastingLeft -= deltaTime;
			if( preCastingLeft <= 0 )
			{
				FinishPreCast();
			}
		}
		else if( postCastingLeft > 0 )
		{
			postCastingLeft -= deltaTime;
			// When our recovery ends, the target's abilities are told so they can end their
			// take-turns wait against this entity.
			if( postCastingLeft <= 0 && castData != null && castData.Target != null && castData.Target.Abilities != null) 
            {
                castData.Target.Abilities.OpposingTurnFinished( Entity);
            }
		}
        else if(takeTurnsPostCast > 0)
        {
            takeTurnsPostCast -= deltaTime;
        }
		if( !finishedPostCast && !Casting ) {
			finishedPostCast = true;
			FinishPostCast();
		}
		
		if( cooldownLeft > 0 )
		{
			cooldownLeft -= deltaTime;
			if(ManaChanged != null)
			{
				ManaChanged();
			}
		}
	}

    public bool TargetIsTargetable { get { return castData.Target.Targetable || castData.Target == castData.Producer; } }

	private void FinishPreCast()
	{
		postCastingLeft = GetPostCastTime(this.Ability);
        cooldownLeft = GetCooldown(this.Ability);
        takeTurnsPostCast = this.Ability.takeTurnsTimer;

		if( CastFinished != null )
		{
			CastFinished(this, castData);
		}
		// With no recovery time the cast ends here at once, even if a take-turns wait was just
		// set.
		if( postCastingLeft <= 0 )
		{
			finishedPostCast = true;
			FinishPostCast();
		}

		if (StateChanged != null)
		{
			StateChanged(this);
		}

		if(PreCastFinish != null)
		{
			PreCastFinish(this);
		}
	}

	private void FinishPostCast()
	{
		CastData oldCastData = castData;
		castData = null;

		if(PostCastFinished != null)
		{
			PostCastFinished(this, oldCastData);
		}
		
		if (StateChanged != null)
		{
			StateChanged(this);
		}
	}

	public int Mana
	{
		get 
		{
            // Grows as the cooldown runs down: cooldown 2 with 0.5 left gives 150 of MaxMana 200.
            return (int)((Ability.cooldown - cooldownLeft) * ManaMultiplier);
		}
	}

	public int MaxMana 
	{
		get 
		{
            return (int)(Ability.cooldown*ManaMultiplier);
		}
	}

	#region Cast time

	private float GetCastTime( AbilityTemplate ability )
	{
		if( ability.castTimes != null && ability.castTimes.Length > 0)
		{
			// Steps through castTimes and wraps: with three entries, calls return entries 0, 1, 2,
			// 0 and so on.
			if( ability.castTimes.Length <= castIndex )
			{
				castIndex = 0; //reset
			}
			float result = ability.castTimes[castIndex];
			castIndex++;
			return result;
		}

		return ability.castTime;
	}

	private float GetPostCastTime( AbilityTemplate ability )
	{
		if( ability.postCastTimes != null && ability.postCastTimes.Length > 0 )
		{
			if( ability.postCastTimes.Length > postCastIndex )
			{
				float result = ability.postCastTimes[postCastIndex];
				postCastIndex++;
				return result;
			}

			// reset
			postCastIndex = 1;
			return ability.postCastTimes[0];
		}

		return ability.postCastTime;
	}

    private float GetCooldown(AbilityTemplate ability)
    {
        // Runs after GetCastTime has advanced castIndex, so there is no cooldown while later steps
        // remain. With three cast times, the first two casts get 0 and the third (castIndex 3)
        // gets the full cooldown.
        if (ability.castTimes != null && ability.castTimes.Length > 0 && ability.castTimes.Length > castIndex)
            return 0;

        return ability.cooldown;
    }

	public void ResetCastIndices()
	{
		castIndex = postCastIndex = 0;
	}
	#endregion
}
