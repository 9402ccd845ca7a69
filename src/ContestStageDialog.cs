/*
 * Abstract dialog base that checks a contest stage before setting up from it.
 */
using UnityEngine;

public abstract class ContestStageDialog : BaseDialog {
    public abstract bool IsValid(ContestStageBase contestStage);
    public abstract void Setup(ContestStageBase contestStage);
}
