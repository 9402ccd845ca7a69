/*
 * Base for alliance parts: it keeps the owning Alliance, exposes that alliance's Info and Members,
 * and provides empty PopulateFromTO and PopulateToTO hooks for subclasses to override.
 */
using com.torvinex.wolf.model;

public abstract class AllianceComponent : IAllianceComponent
{
    public AllianceComponent(Alliance alliance)
    {
        Alliance = alliance; 
    }

    public Alliance Alliance { get; private set; }

    public AllianceInfo Info { get { return Alliance.Info; } }
    public AllianceMembers Members { get { return Alliance.Members; } }

    public virtual void PopulateFromTO(AllianceTO to)
    {

    }

    public virtual void PopulateToTO(AllianceTO to)
    {

    }
}
