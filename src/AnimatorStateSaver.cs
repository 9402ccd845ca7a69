/*
 * Keeps an Animator's pose and parameters across disable and enable. OnDisable records, for each
 * layer, the state it is in, or the state it is moving to during a transition. It also records the
 * type, name hash and value of every parameter. OnEnable plays each saved state at its saved
 * normalized time and writes the values back. Both steps are skipped while SetInUse(false) is in
 * effect, or when there is no Animator or controller.
 */
using UnityEngine;

public class AnimatorStateSaver : MonoBehaviour
{
	private Animator animator;

	/// <summary>
	/// One entry per layer, indexed by layer number; stays null until the first save.
	/// </summary>
	private AnimatorStateInfo[] stateInfo;

	private AnimatorStateInfo[] nextStateInfo;

	private AnimatorStateSaver.ParameterState[] parameterStates;

	private bool inUse = true;

	public AnimatorStateSaver()
	{
	}

	private void Awake()
	{
		this.animator = base.GetComponent<Animator>();
	}

	private void OnDisable()
	{
		if (this.inUse && this.animator && this.animator.runtimeAnimatorController)
		{
			this.stateInfo = new AnimatorStateInfo[this.animator.layerCount];
			for (int i = 0; i < this.animator.layerCount; i++)
			{
				// Saving the target state of a transition means a restore resumes where the blend
				// was heading rather than replaying the state being left.
				if (this.animator.IsInTransition(i))
				{
					this.stateInfo[i] = this.animator.GetNextAnimatorStateInfo(i);
				}
				else
				{
					this.stateInfo[i] = this.animator.GetCurrentAnimatorStateInfo(i);
				}
			}
			// Reused when the parameter count is unchanged, so entries are overwritten in place; a
			// different count allocates a new array.
			if (this.parameterStates == null || this.parameterStates.Length != this.animator.parameterCount)
			{
				this.parameterStates = new AnimatorStateSaver.ParameterState[this.animator.parameterCount];
			}
			int parameterIndex = 0;
			AnimatorControllerParameter[] animatorControllerParameterArray = this.animator.parameters;
			for (int j = 0; j < animatorControllerParameterArray.Length; parameterIndex++, j++)
			{
				AnimatorControllerParameter animatorControllerParameter = animatorControllerParameterArray[j];
				this.parameterStates[parameterIndex].type = animatorControllerParameter.type;
				this.parameterStates[parameterIndex].nameHash = animatorControllerParameter.nameHash;
				AnimatorControllerParameterType type = animatorControllerParameter.type;
				// Triggers are stored in boolValue via GetBool and, on enable, written back with
				// SetBool, the same as bool parameters.
				if (type == AnimatorControllerParameterType.Trigger)
				{
					this.parameterStates[parameterIndex].boolValue = this.animator.GetBool(animatorControllerParameter.nameHash);
				}
				else if (type == AnimatorControllerParameterType.Float)
				{
					this.parameterStates[parameterIndex].floatValue = this.animator.GetFloat(animatorControllerParameter.nameHash);
				}
				else if (type == AnimatorControllerParameterType.Int)
				{
					this.parameterStates[parameterIndex].intValue = this.animator.GetInteger(animatorControllerParameter.nameHash);
				}
				else if (type == AnimatorControllerParameterType.Bool)
				{
					this.parameterStates[parameterIndex].boolValue = this.animator.GetBool(animatorControllerParameter.nameHash);
				}
			}
		}
	}

	private void OnEnable()
	{
		if (this.inUse && this.animator && this.animator.runtimeAnimatorController)
		{
			if (this.stateInfo != null)
			{
				// Bounded by both counts, so if the controller now has fewer layers than were
				// saved the extra entries are ignored, and any added layers are left untouched.
				for (int i = 0; i < this.animator.layerCount && i < this.stateInfo.Length; i++)
				{
					AnimatorStateInfo animatorStateInfo = this.stateInfo[i];
					this.animator.Play(animatorStateInfo.shortNameHash, i, animatorStateInfo.normalizedTime);
				}
			}
			if (this.parameterStates != null)
			{
				AnimatorStateSaver.ParameterState[] parameterStateArray = this.parameterStates;
				for (int j = 0; j < parameterStateArray.Length; j++)
				{
					AnimatorStateSaver.ParameterState parameterState = parameterStateArray[j];
					AnimatorControllerParameterType type = parameterState.type;
					if (type == AnimatorControllerParameterType.Trigger)
					{
						this.animator.SetBool(parameterState.nameHash, parameterState.boolValue);
					}
					else if (type == AnimatorControllerParameterType.Float)
					{
						this.animator.SetFloat(parameterState.nameHash, parameterState.floatValue);
					}
					else if (type == AnimatorControllerParameterType.Int)
					{
						this.animator.SetInteger(parameterState.nameHash, parameterState.intValue);
					}
					else if (type == AnimatorControllerParameterType.Bool)
					{
						this.animator.SetBool(parameterState.nameHash, parameterState.boolValue);
					}
				}
			}
		}
	}

	public void SetInUse(bool isInUse)
	{
		this.inUse = isInUse;
	}

	/// <summary>
	/// Saved value of one parameter; only the field matching type is meaningful.
	/// </summary>
	internal struct ParameterState
	{
		internal AnimatorControllerParameterType type;

		internal int nameHash;

		internal bool boolValue;

		internal int intValue;

		internal float floatValue;
	}
}
