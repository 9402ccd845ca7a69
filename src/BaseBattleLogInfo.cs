/*
 * Base for battle-log panels that each fill themselves from one battle result.
 */
using com.torvinex.wolf.model;
using UnityEngine;

public abstract class BaseBattleLogInfo : MonoBehaviour
{
	public abstract void Populate(BattleResultTO result, bool isAttack);
}
