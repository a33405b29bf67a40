using UnityEngine;

public class CrossActivator : MonoBehaviour {

	private bool _crossActive = false;
	public bool crossActive = false;
	
	// Update is called once per frame
	void Update () {
		if (crossActive != _crossActive)
		{
			Board.instance.cardCross = crossActive;
		}
		_crossActive = crossActive;
	}
}
