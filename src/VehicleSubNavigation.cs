/*
 * Contract for a vehicle movement strategy: Init binds the entity, Drive advances by a time step,
 * and target paths can be set, appended or cut.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class VehicleSubNavigation
{
public abstract void Init(TileEntity entity);
public abstract bool Drive(float deltaTime);
public abstract void SetTechnique(TechniqueTemplate tech);
public abstract Vector3 GetProjectedViewPosition(float deltaTime);
public abstract void SetTargetPosition(Vector3 pos);
public abstract void AppendTargetPosition(Vector3 pos);
public abstract void CutPathAtCurrent();
public abstract bool HasReachedEndOfPath();
}
