/*
 * Shows only the footprint object matching a building size of 3, 4 or 5; any other size hides all
 * three.
 */
using UnityEngine;

public class BuildingUpgradeOverlay : MonoBehaviour
{
	public GameObject ThreeByThree;
	public GameObject FourByFour;
	public GameObject FiveByFive;

	public void SetBuildingSize( int size )
	{
		if (ThreeByThree != null)
			ThreeByThree.SetActive(size == 3 );
		
		if (FourByFour != null)
			FourByFour.SetActive(size == 4 );
		
		if (FiveByFive != null)
			FiveByFive.SetActive(size == 5 );
	}
}
