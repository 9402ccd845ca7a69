/*
 * Writes one profile row's name and value into its two labels, skipping either label that is not
 * assigned.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class PlayerProfileItem : MonoBehaviour {

	[SerializeField]
	private UILabel nameLabel;
	[SerializeField]
	private UILabel dataLabel;


	public void Populate(string name, string data) {
		if(nameLabel != null) {
			nameLabel.text = name;
		}
		if(dataLabel != null) {
			dataLabel.text = data;
		}
	}



}
