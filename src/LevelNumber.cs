/*
 * Shows an integer as one Text child per character of its decimal string; for example, 42 gives
 * "4" and "2". Setting Level destroys the old children first, and OnEnable re-applies the stored
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelNumber : MonoBehaviour {

	private int _level;
	public Text DigitPrefab;


	private Text[] _digits=new Text[0];

	public int Level
	{
		get
		{
			return _level;
		}
		set
		{
			_level = value;

			for(int i = 0; i < this.transform.childCount; i ++){
				Destroy(this.transform.GetChild(i).gameObject);
		
			}

			var length = _level.ToString().Length;
			_digits = new Text[length];
			for(int i = 0; i < length; i ++){
				var digit = Instantiate(DigitPrefab.gameObject).GetComponent<Text>();
				digit.text = new string(value.ToString()[i], 1);
				digit.transform.SetParent(transform, false);
				_digits[i] = digit;
			}
		}
	}

	void OnEnable()
	{
		Level = _level;
	}

	public void Fade(){
		foreach (var digit in _digits) {
			digit.GetComponent<Animator>().SetTrigger("Fade");
		}
	}
}
