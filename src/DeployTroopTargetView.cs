/// <summary>
/// Fixed marker ring with range 3.2 that Create places once at a model position and marks valid.
/// The empty Update override stops it from following the pointer afterwards.
/// </summary>
public class DeployTroopTargetView : DeployRadiusView
{
	protected override void Update()
	{
	}

	public static DeployTroopTargetView Create(UnityEngine.Vector2 position)
	{
		UnityEngine.Vector3 worldPoint = new UnityEngine.Vector3(position.x, position.y, 0f);
		UnityEngine.GameObject gameObject = ResourceLoader.Instance.LoadInto(WorldView.Current.transform, Config.WorldConfig.deployTargetRadius, UnityEngine.Vector3.zero);
		DeployTroopTargetView deployTroopTargetView = null;
		if ((bool)gameObject)
		{
			deployTroopTargetView = gameObject.GetComponent<DeployTroopTargetView>();
		}
		if ((bool)deployTroopTargetView)
		{
			deployTroopTargetView.SetRange(3.2f);
			deployTroopTargetView.UpdatePosition(worldPoint, true);
		}
		return deployTroopTargetView;
	}
}
