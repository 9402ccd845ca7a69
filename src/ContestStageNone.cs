/*
 * Stage handler that adds nothing to the base beyond reporting the contest type passed to its
 * constructor.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class ContestStageNone : ContestStageBase
{
    readonly ContestType type;
    public ContestStageNone(ContestType type)
    {
        this.type = type;
    }

    public override ContestType ContestType { get { return type; } }
}
