/*
 * Base for navigations that run a technique. StartTechnique records the template and
 * SetTechniqueLevel records the level, and both CreateCastData overloads build a CastData that
 * carries that level's modifier when one exists. By default a technique never reports completion,
 * and its target is the target entity's center, or null when there is no target entity.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public abstract class TechniqueNavigation : EntityNavigation
{
private int techniqueLevel;
private TechniqueTemplate technique;

public virtual bool IsComplete()
{
return false;
}

public virtual void StartTechnique(Vector2 targetPosition, TechniqueTemplate technique)
{
this.technique = technique;
}

public virtual void EndTechnique()
{
}

public virtual Vector3? GetTechniqueTarget()
{
if (TargetEntity != null)
	return TargetEntity.CenterPosition;
return null;
}

public void SetTechniqueLevel(int techLevel)
{
techniqueLevel = techLevel;
}

protected CastData CreateCastData(TileEntity producer, TileEntity target, Vector3 pos)
{
var castData = new CastData(producer, target, pos);
if (technique != null)
{
	// If the level lookup gives no template or no modifier, the CastData is returned without a
	// modifier set here.
	var levelTemplate = EntityConfigUtils.GetTechniqueLevelTemplate(technique, techniqueLevel);
	if (levelTemplate != null && levelTemplate.modifier != null)
		castData.Modifier = levelTemplate.modifier;
}
return castData;
}

protected CastData CreateCastData(TileEntity producer, TileEntity target, Vector3 pos, Vector3 offset)
{
var castData = new CastData(producer, target, pos, offset);
if (technique != null)
{
	var levelTemplate = EntityConfigUtils.GetTechniqueLevelTemplate(technique, techniqueLevel);
	if (levelTemplate != null && levelTemplate.modifier != null)
		castData.Modifier = levelTemplate.modifier;
}
return castData;
}
}
