/*
 * Serializable group of UI references for a score display and its multiplier badge; it holds no
 * logic.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScoreUI
{
	public Image BG;
	public Text Text;
	public Image MultiplierBG;
	public Image MultiplierFG;
	public Text MultiplierText;
}
