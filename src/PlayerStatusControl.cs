/*
 * Shows a player's name, level, experience bar and gold in a stats panel, and animates gains after
 * a battle. Setting Player draws a still snapshot. AddXpAndGold runs a coroutine that writes the
 * new experience and gold to the player at once, then moves the bar through a fractional level
 * from start to end, redrawing through _changeLevel on every frame. On a level-up, the PostWindow
 * buttons are locked during the animation and the reward window opens afterwards. While enabled,
 * the panel redraws when GameController reports a player change.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Контролирует параметры игрока в окне статистики
/// </summary>
public class PlayerStatusControl : MonoBehaviour
{
	public Slider Slider;
	public LevelNumber Level;
	public Text NameText,  XpText, CurrentLevelText, NextLevelText, GoldText;
	public Animator BarAnimator;
	public AnimationCurve LevelingAnim;
	private Player _player;
	public static event Action<int> OnLevelUp;

	/// <summary>
	/// Игрок, данные которого мы хотим отображать на экране
	/// </summary>
	public Player Player
	{
		set { 
			_player = value;
			NameText.text = _player.name;
			Level.Level = _player.Level;
			var a0 = Player.ExpToNextLevel(_player.Level - 1);
			var a1 = Player.ExpToNextLevel(_player.Level);
			CurrentLevelText.text = _player.Level.ToString();
			NextLevelText.text = (_player.Level + 1).ToString();
			// p is the share of the current level already earned; e.g. a0=100, a1=200,
			// Experience=150 gives 0.5.
			float p = (_player.Experience - a0) / (float)(a1-a0);
			Slider.value = p;
			// Rebuilds the experience value from p, so 100 + 0.5*100 shows "150/200"; the +0.1f
			// keeps float error from truncating one point short.
			_drawXpText((int)(a0 + p * (a1 - a0) + 0.1f), a1);
			Slider.interactable=false;
		}

		get { return _player; }
	}
	//Пишет на экран, сколько опыта уже есть и какое количество требуется до следующего уровня
	private void _drawXpText(int current, int next)
	{
		// Widens the localized placeholder so both the current and the required experience appear.
		XpText.text = string.Format(I18N.instance.getValue("^text_xp").Replace("{0}","{0}/{1}"), current, next);
	}
	//Рисует величину прибавки, получаемой после боя
	private void _drawGoldText(int val)
	{
		GoldText.text = "+ " + string.Format(I18N.instance.getValue("^text_goldprice"), val);
	}
	//Добавляет после боя количество опыта и золота
	public void AddXpAndGold(int xp, int gold, string fillSound, float animTime = 1)
	{
		StartCoroutine(_addXpAndGold(xp, gold, fillSound, animTime));
	}

	//Прорисовывает всяческие мигания, которые будут сопровождать повышание уровня
	private IEnumerator _addXpAndGold(int xp, int gold, string fillSound, float animTime = 1)
	{
		GoldText.enabled = false;
		int endXp = _player.Experience + xp;//По прибыль опыта

		_player.Gold += gold;//По прибыль золота

		float startLevel = Player.LevelFromExp(_player.Experience);
		// Fractional level is integer level plus progress inside it; with bounds 100 and 200 and
		// 150 experience, level 2 becomes 2.5.
		startLevel += (Player.Experience - Player.ExpToNextLevel((int)startLevel - 1)) / (float)(Player.ExpToNextLevel((int)startLevel) - Player.ExpToNextLevel((int)startLevel - 1));
		//Вычисляем между какими уровнями должно проходить 
		float endLevel = Player.LevelFromExp(endXp);
		endLevel += (endXp - Player.ExpToNextLevel((int)endLevel - 1)) / (float)(Player.ExpToNextLevel((int)endLevel) - Player.ExpToNextLevel((int)endLevel - 1));
		

		// Experience is committed before animating, so the bar only replays a change already
		// stored.
		_player.Experience = endXp;

		if((int)endLevel > (int)startLevel) //Прыжок в повышении
		{
			// Bonus gold is granted once, from the starting level, even if several levels are
			// crossed.
			GameController.instance.Player.Gold += Player.GoldForLevel((int)startLevel);
			GameController.instance.PlayerName = GameController.instance.PlayerName;
			// Buttons stay locked until the bar finishes and are re-enabled at the end of this
			// coroutine.
			foreach(var i in GameController.instance.gui.PostWindow.GetComponentsInChildren<Button>())
			{
				i.interactable = false;
			}
		}

		// Pre-setting the level makes the first _changeLevel see no change, so no flash or sound
		// plays before the fill starts.
		Level.Level = (int)startLevel;
		_changeLevel((int)startLevel, startLevel % 1f);
		yield return new WaitForSeconds(0.5f);

		SoundManager.Play(fillSound);

		yield return StartCoroutine(_addXp(startLevel, endLevel, animTime));
		yield return new WaitForSeconds(0.5f);
		if((int)endLevel > (int)startLevel)
		{
			GameController.instance.gui.RewardWindow.GainedGold = Player.GoldForLevel((int)startLevel);
			GameController.instance.gui.RewardWindow.isLeveledUp = true;
			GameController.instance.gui.RewardWindow.gameObject.SetActive(true);
		}
		foreach(var i in GameController.instance.gui.PostWindow.GetComponentsInChildren<Button>())
		{
			i.interactable = true;
		}
	}

	//Показывает уровень и прогресс, при смене уровня проигрывает мигание и звук
	private void _changeLevel(int level, float progress)
	{
		int a0 = Player.ExpToNextLevel(level - 1);
		int a1 = Player.ExpToNextLevel(level);
		// Flash and sound fire only when the integer level changes between frames.
		if(Level.Level != level)
		{
			Level.Level = level;
			Level.Fade();
			BarAnimator.Play("Fade", 0, 0);
			SoundManager.Play("lvlUp");
		}

		CurrentLevelText.text = level.ToString();
		NextLevelText.text = (level + 1).ToString();
		Slider.value = progress;
		_drawXpText((int)(a0 + (a1 - a0) * progress + 0.01f), a1);
	}

	//С какого уровня и по какой уровень идет прибыль
	private IEnumerator _addXp(float startLevel, float endLevel, float time)
	{
		float f = 0;
		int lvl = (int)startLevel;
		while(f < 1)
		{
			// Unscaled time lets the fill run while Time.timeScale is zero; a time of 0 makes f
			// jump to 1 in one frame.
			f += Time.unscaledDeltaTime / time;
			if(f > 1)
			{
				f = 1f;
			}
			float currentLevel = Mathf.Lerp(startLevel, endLevel, f);
			if((int)currentLevel > lvl)
			{
				lvl = (int)currentLevel;
			}
			_changeLevel((int)currentLevel, currentLevel % 1f);
			yield return null;
		}
	}

	//Анимирует приход золота
	private IEnumerator _addGold(int startGold, int endGold, float time)
	{
		float f = 0;
		while(f < 1)
		{
			f += Time.unscaledDeltaTime / time;
			if(f > 1)
			{
				f = 1f;
			}
			// The cast truncates, so the shown gold reaches endGold only when f is 1.
			int currentGold = (int)Mathf.Lerp(startGold, endGold, f);
			_drawGoldText(currentGold);
			yield return null;
		}
	}

	private void OnEnable()
	{
		// Subscription is paired with OnDisable so the static event holds no disabled panels.
		GameController.OnPlayerChanged += GameController_OnPlayerChanged;
	}

	private void OnDisable()
	{
		GameController.OnPlayerChanged -= GameController_OnPlayerChanged;
	}

	private void GameController_OnPlayerChanged()
	{
		// Reassigning the same player reruns the setter, redrawing every field from current data.
		if(this.Player == GameController.instance.Player)
			this.Player = _player;
	}
}
