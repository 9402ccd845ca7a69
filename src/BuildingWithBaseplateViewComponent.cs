/*
 * Registers this baseplate with the current world view's hole poker on init and removes it on
 * release or death; removal first checks that the view and the poker still exist.
 */
using UnityEngine;

public class BuildingWithBaseplateViewComponent : ViewComponent {

	[SerializeField]
	public MeshFilter baseplatePrefab;
	
	public override void OnInit()
	{
		base.OnInit();
		
		CanvasHolePoker poker = WorldView.Current.HolePoker;
		if (poker != null) {
			poker.AddBaseplate(this);
		}
	}

	private void Detach()
	{
		if (WorldView.Current && WorldView.Current.HolePoker) {
			WorldView.Current.HolePoker.RemoveBaseplate(this);
		}
	}
	
	public override void OnRelease()
	{
		base.OnRelease();
		Detach();
	}

	public override void OnKilled ()
	{
		base.OnKilled ();
		Detach();
	}
}
