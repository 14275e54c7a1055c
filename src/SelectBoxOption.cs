/*
 * One clickable dropdown entry: a click passes the entry itself to parentSelectBox.optionSelected,
 * which compares its value with the current choice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectBoxOption : MonoBehaviour, IPointerClickHandler {


	public SelectBox parentSelectBox;
	public string value;


	public void OnPointerClick(PointerEventData data) {

		parentSelectBox.optionSelected (this);

	}
}
