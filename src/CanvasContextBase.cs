/*
 * Base for context panels tied to a world tile. Populate stores the entity and its building
 * template for subclasses to use, and End raises Ended so that a container can react.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class CanvasContextBase : WorldTrackingUI {
	
	protected TileEntity CurrentEntity;
	protected BuildingTemplate buildingTemplate;
	
	public event Action Ended;
	
	public virtual void Populate(TileEntity entity) {
		CurrentEntity = entity;
		buildingTemplate = entity.TemplateAsBuilding;
	}
	
	protected virtual void End() {
		if(Ended != null) {
			Ended();
		}
	}
	
	public virtual bool TryGoBack() {
		return false;
	}
}
